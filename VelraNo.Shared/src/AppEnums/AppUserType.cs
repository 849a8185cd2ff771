using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// A user's role type within a center; the values are stored in UserType.UserTypeId (secretary 3,
/// assistant 4), so keep them stable.
/// </summary>
public enum AppUserType
{
    [Display(Name = "پزشک")] Doctor = 1,
    [Display(Name = "بیمار")] Patient = 2,
    [Display(Name = "منشی")] Secretary = 3,
    [Display(Name = "دستیار")] Assistant = 4,
    [Display(Name = "مدیر سیستم")] SuperAdmin = 5,
    [Display(Name = "مدیر")] Manager = 6,
    [Display(Name = "حسابدار")] Accountant = 7,
    [Display(Name = "ادمین")] Admin = 8,
    [Display(Name = "پرستار")] Nurse = 9,
    [Display(Name = "مدیر نرم افزار")] SuperAdminSoftware = 10,
    [Display(Name = "پیش پذیرش")] PreReceptionist = 11,
    [Display(Name = "کارمند")] Employee = 12,
    [Display(Name = "مالک")] Owner = 13
}
