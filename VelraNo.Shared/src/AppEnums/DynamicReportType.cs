/*
 * Names the report a dynamic layout or setting belongs to, numbered 1 to 9 with Display labels.
 * CalculateDoctorSalaryV2 (9) is a separate value from DoctorSalariesReport (4), so a setting
 * keyed by one number does not match the other.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Which report a dynamic report layout or setting belongs to.
/// </summary>
public enum DynamicReportType
{
    [Display(Name = "درآمد مرکز")] CenterIncome = 1,
    [Display(Name = "صورت وضعیت ریز درآمد مرکز")] CenterIncomeDetailStatement = 2,
    [Display(Name = "صورت وضعیت ماهانه پزشک")] DoctorMonthlyStatement = 3,
    [Display(Name = "گزارش حقوق پزشکان")] DoctorSalariesReport = 4,
    [Display(Name = "صورت وضعیت ریز پذیرش")] ReceptionBreakdownStatement = 5,
    [Display(Name = "حقوق پویا")] DynamicSalary = 6,
    [Display(Name = "مالی")] Financial = 7,
    [Display(Name = "ارسال خدمات سطح دو به چهارگانه")] SecondServiceSendToQuadruple = 8,
    [Display(Name = "محاسبه حقوق پزشکان نسخه ۲")] CalculateDoctorSalaryV2 = 9
}
