using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.SepPcPos;

/// <summary>
/// نوع تراکنش
/// </summary>
public enum SepTransactionType
{
    /// <summary>
    /// خرید عادی
    /// </summary>
    [Display(Name = "خرید عادی")]
    Purchase = 0,   

    /// <summary>
    /// پرداخت قبض
    /// </summary>
    [Display(Name = "پرداخت قبض")]
    Bill = 1,

    /// <summary>
    /// خرید شناسه دار
    /// </summary>
    [Display(Name = "خرید شناسه دار")]
    PurchaseId = 2,
}
