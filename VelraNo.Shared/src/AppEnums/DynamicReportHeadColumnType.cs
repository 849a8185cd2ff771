/*
 * Lists what a head column of a dynamic report can group by, with Display labels for the UI.
 * Numbering runs from 1 to 17 with no zero member, so an unset field holds 0, which matches no
 * named value, and Enum.IsDefined returns false for it.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// What a head column of a dynamic report groups by.
/// </summary>
public enum DynamicReportHeadColumnType
{
    [Display(Name = "سفارشی")] Custom = 1,
    [Display(Name = "پزشک")] Doctor = 2,
    [Display(Name = "بیمار")] Patient = 3,
    [Display(Name = "بیمه")] Insurance = 4,
    [Display(Name = "مرکز بیمه")] InsuranceCenter = 5,
    [Display(Name = "قرارداد بیمه")] InsuranceContract = 6,
    [Display(Name = "بیمه تکمیلی")] SupplementInsurance = 7,
    [Display(Name = "قرارداد بیمه تکمیلی")] SupplementInsuranceContract = 8,
    [Display(Name = "سالن")] SectionHall = 9,
    [Display(Name = "روز تعطیل")] FreeDay = 10,
    [Display(Name = "شیفت")] ShiftTime = 11,
    [Display(Name = "عنوان خدمت")] DoneServiceTitle = 12,
    [Display(Name = "گزارش")] Report = 13,
    [Display(Name = "خدمات درآمد مرکز")] CenterIncomeService = 14,
    [Display(Name = "مقدماتی")] Preliminary = 15,
    [Display(Name = "عنوان")] Title = 16,
    [Display(Name = "نوع خدمت سوا")] SewaServiceType = 17
}
