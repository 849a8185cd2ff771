/*
 * SMS message templates and the placeholder tokens that fill them. The ReserveTime templates use
 * #Token# markers that SmsBuilder replaces using the DynamicParameters strings, so the spellings
 * must match exactly, apart from case. ReceptionSurvey.Text uses a {0} format slot instead.
 */
using System.Collections.Generic;

namespace VelraNo.Shared.Constants;

public class SmsConstants
{
    public static class ReceptionSurvey
    {
        public const string Text = "مراجعه کننده گرامی لطفا میزان رضایت خود را از خدمات دریافتی در {0} را با اعداد 1 تا 10 پاسخ دهید عدد بالاتر به منزله رضایت بیشتر می باشد ";

        /// <summary>
        /// Maps numeric replies 1 to 4 to rating labels; three of the labels begin with a space.
        /// </summary>
        public static readonly Dictionary<int, string> Answers = new()
        {
            { 1, "بد" },
            { 2, " متوسط" },
            { 3, " خوب" },
            { 4, " عالی" }
        };
    }

    public static class ReserveTime
    {
        /// <summary>
        /// Each template puts the patient name, the appointment sentence and the center name on
        /// separate lines, joined by CRLF.
        /// </summary>
        public static string QueuReminderTodayText =
            "#PatientFullName#\r\nنوبت شما امروز ساعت #Time# می باشد.\r\n#CenterName#";

        public static string QueuReminderDateText =
            "#PatientFullName#\r\nنوبت شما در تاریخ #Date# ساعت #Time# می باشد.\r\n#CenterName#";
        
        public static string PrePaidText =
            "جهت ثبت نوبت از لینک زیر اقدام به پرداخت نمایید\r\n#Link#\r\n#CenterName#";
    }

    public static class DynamicParameters
    {
        public const string PatientFirstName = "#PatientFirstName#";
        public const string PatientFullName = "#PatientFullName#";
        public const string CenterName = "#CenterName#";
        public const string Time = "#Time#";
        public const string Date = "#Date#";
        public const string Link = "#Link#";
    }
}
