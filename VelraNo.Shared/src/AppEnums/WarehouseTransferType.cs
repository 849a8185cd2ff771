/*
 * Direction of a warehouse transfer slip, in (1) or out (2).
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum WarehouseTransferType 
{
    [Display(Name = "حواله ورود")] Incoming = 1,
    [Display(Name = "حواله خروج")] Outgoing = 2
}
