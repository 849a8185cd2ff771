/*
 * How stock entered on a purchase factor arrived, numbered 1 to 4.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum PurchaseFactorType
{
    [Display(Name = "مقدار اولیه")] InitialValue = 1,
    [Display(Name = "خرید")] Buy = 2,
    [Display(Name = "اهدایی")] Donate = 3,
    [Display(Name = "انبارگردانی")] WarehouseRotation = 4
}
