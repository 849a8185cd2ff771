using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// How the insurer's share of a service or material is worked out; NotDefined pays nothing.
/// </summary>
public enum ComputingDoctorServiceAmountType
{
    [Display(Name = "تعریف نشده")] NotDefined = 0,
    [Display(Name = "درصد از مبلغ")] PercentOfAmount = 1,
    [Display(Name = "مبلغ ثابت")] FixedAmount = 2,
    [Display(Name = "درصد با سقف")] PercentWithCeiling = 3
}
