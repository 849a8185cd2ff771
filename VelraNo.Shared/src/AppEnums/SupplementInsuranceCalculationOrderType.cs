/*
 * Choice of how supplementary insurance share is computed relative to base insurance, numbered 1
 * to 5 in declaration order.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum SupplementInsuranceCalculationOrderType
{
    [Display(Name = "بدون بیمه پایه")]
    WithOutBaseInsurance = 1,

    [Display(Name = "پایه + تکمیلی")] WithBaseInsurance = 2,

    [Display(Name = "با بیمه پایه + کل سهم بیمار")]
    WithBaseInsuranceUnlimited = 3,

    /// <summary>
    /// Value 4 lists supplement before base, the reverse of WithBaseInsurance (2).
    /// </summary>
    [Display(Name = "تکمیلی + پایه ")]
    SupplementWithBaseInsurance = 4,
    [Display(Name = "بر اساس تعرفه تکمیلی")]
    WithSupplementTariff = 5


}
