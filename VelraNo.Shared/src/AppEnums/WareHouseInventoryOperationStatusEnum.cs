using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// State of a warehouse inventory operation; only done ones count in the warehouse overview.
/// </summary>
public enum WareHouseInventoryOperationStatusEnum
{
    [Display(Name = "انجام شده")] Done = 1
}
