/*
 * Wallet transaction kinds. Initialize is 1, Increase is 2 and Decrease is 3.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum WalletTransactionType
{
    [Display(Name = "مقدار اولیه")] Initialize = 1,
    [Display(Name = "واریز")] Increase = 2,
    [Display(Name = "برداشت")] Decrease = 3
}
