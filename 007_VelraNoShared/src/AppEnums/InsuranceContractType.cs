using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Stored numeric value; only two contract kinds exist.
/// </summary>
public enum InsuranceContractType
{
    [Display(Name = "بیمه")] Insurance = 1,
    [Display(Name = "پزشک خانواده")] FamilyDoctor = 2
}
