using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// What an accounting object (a detail account) stands for; secretary 3 and assistant 4 match
/// the user type codes. None is an object that matches no kind, Unspecific an id with no object.
/// </summary>
public enum AccountingObjectType
{
    [Display(Name = "هیچکدام")] None = 0,
    [Display(Name = "پزشک")] Doctor = 1,
    [Display(Name = "بیمار")] Patient = 2,
    [Display(Name = "منشی")] Secretary = 3,
    [Display(Name = "دستیار")] Assistant = 4,
    [Display(Name = "بیمه")] Insurance = 5,
    [Display(Name = "بیمه تکمیلی")] SupplementInsurance = 6,
    [Display(Name = "بانک")] Bank = 7,
    [Display(Name = "هزینه اداری")] AdministrativeCost = 8,
    [Display(Name = "کارمند")] Employee = 9,
    [Display(Name = "سایر")] Other = 10,
    [Display(Name = "نامشخص")] Unspecific = 11,
    [Display(Name = "پرداخت ها")] Payments = 12,
    [Display(Name = "دریافت ها")] Receipts = 13
}
