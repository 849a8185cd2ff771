using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// State of a sale factor; a deleted factor leaves the overviews.
/// </summary>
public enum SaleFactorStatusEnum
{
    [Display(Name = "حذف شده")] Deleted = 1
}
