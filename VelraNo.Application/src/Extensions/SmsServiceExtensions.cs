using LicenseManager.Services.Services;
using VelraNo.Application.DTOs.Requests.Sms;

namespace VelraNo.Application.Extensions;

/// <summary>
/// The booking and weekly-schedule texts, sent through the program's SMS service as the center's
/// own messages.
/// </summary>
public static class SmsServiceExtensions
{
    /// <summary>
    /// Texts the booking's patient its booking (center name, Jalali date, time) with the booking
    /// pattern; a patient without an SMS phone gets nothing.
    /// </summary>
    public static async Task ReceptionSmsToPatient(this ISmsService smsService, AppSmsDto dto)
    {
        var reserveTime = dto.ReserveTime;
        if (string.IsNullOrEmpty(reserveTime.Patient?.SmsPhone))
            return;
        await smsService.SendWithPatternAsync(new SendSmsWithPatternDto
        {
            ClinicId = dto.ClinicId,
            OfficeId = dto.OfficeId,
            Mobile = reserveTime.Patient.SmsPhone,
            PatternType = SmsPatternType.AddReserveTime,
            PatternValues = [reserveTime.GetCenterName(), reserveTime.Date.ToJalaliDate(), reserveTime.Time.To24Time()]
        });
    }

    /// <summary>
    /// Sends each text of the batch to its phone as a message of the batch's center.
    /// </summary>
    public static async Task SendSmsWeekSchedule(this ISmsService smsService, CommunicationDto dto)
    {
        foreach (var reception in dto.Receptions)
            await smsService.SendSimpleAsync(new SimpleSmsDto
            {
                ClinicId = dto.WorkCenterId,
                OfficeId = dto.WorkCenterSubId,
                IsCenterSms = true,
                Mobiles = [reception.PhoneNumber],
                Text = reception.Message
            });
    }
}
