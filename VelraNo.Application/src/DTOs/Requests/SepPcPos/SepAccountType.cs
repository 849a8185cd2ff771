using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.SepPcPos;

/// <summary>
/// نوع واریز
/// </summary>
public enum SepAccountType
{
    /// <summary>
    /// خرید عادی
    /// </summary>
    [Display(Name = "خرید عادی")]
    Single = 0,   

    /// <summary>
    /// خرید با تسهیم
    /// </summary>
    [Display(Name = "خرید با تسهیم")]
    Share = 1,

    /// <summary>
    /// خرید تسهیمی با شناسه
    /// </summary>
    [Display(Name = "خرید تسهیمی با شناسه ")]
    ByAmountIban_Share = 2,
}
