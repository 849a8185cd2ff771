using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// The side of one accounting transaction row: debtor or creditor.
/// </summary>
public enum AccountTransactionType
{
    [Display(Name = "بدهکار")] Debtor = 1,
    [Display(Name = "بستانکار")] Creditor = 2,
    [Display(Name = "خرید")] Buy = 3
}
