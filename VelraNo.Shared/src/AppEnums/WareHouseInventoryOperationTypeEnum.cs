using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Kind of a warehouse inventory operation and of its lines.
/// </summary>
public enum WareHouseInventoryOperationTypeEnum
{
    [Display(Name = "ورود")] Input = 1,
    [Display(Name = "خروج")] Output = 2,
    [Display(Name = "انبارگردانی صندوق")] CachierInventory = 3
}
