using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Direction of a bank transaction: money in or money out.
/// </summary>
public enum BankTransactionType
{
    [Display(Name = "واریز")] Deposit = 1,
    [Display(Name = "برداشت")] Withdraw = 2
}
