using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// State of a sale's prescription; only finalized ones count in the overviews.
/// </summary>
public enum SalePrescriptionFactorStatusEnum
{
    [Display(Name = "نهایی شده")] Finalized = 1
}
