/*
 * Direction of a warehouse transaction, in (1) or out (2).
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum WareHouseTransactionType
{
    [Display(Name = "ورود")] Incoming = 1,
    [Display(Name = "خروج")] Outgoing = 2
}
