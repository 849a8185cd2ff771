/*
 * Kinds of kardex entry for a material, covering stock movements such as buying, selling and
 * transfers in or out.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum MaterialKardexType
{
    [Display(Name = "مقدار اولیه")] InitialValue = 1,
    [Display(Name = "خرید")] Buy = 2,
    [Display(Name = "فروش")] Sale = 3,
    [Display(Name = "حواله خروج")] Outgoing = 4,
    [Display(Name = "حواله ورود")] Incoming = 5,
    /// <summary>
    /// SaleInReception is kept apart from Sale, with its own value 6.
    /// </summary>
    [Display(Name = "فروش در پذیرش")] SaleInReception = 6
}
