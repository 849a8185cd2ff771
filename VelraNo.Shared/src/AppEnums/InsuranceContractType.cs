using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Stored numeric value. A Cash contract carries no insurer: the patient pays the tariff.
/// </summary>
public enum InsuranceContractType
{
    [Display(Name = "بیمه")] Insurance = 1,
    [Display(Name = "پزشک خانواده")] FamilyDoctor = 2,
    [Display(Name = "آزاد")] Cash = 3
}
