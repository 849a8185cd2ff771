/*
 * Records one money movement on a center's bank: a long amount, a type and a date, with optional
 * links to an account document, wallet and source bank transfer.
 */
using VelraNo.Domain.Common;
using VelraNo.Shared;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities;

public class BankTransaction : BaseCenterEntity
{
    [ForeignKey("Bank")] public int BankId { get; set; }
    public long Amount { get; set; }
    public AppEnums.BankTransactionType Type { get; set; }
    [MaxLength(700)] public string? Description { get; set; }
    public int? AccountDocumentId { get; set; }
    public int? WalletId { get; set; }
    public int? SourceBankTransferId { get; set; }
    public List<BankTransactionReceptionId> ReceptionIds { get; set; }
    public DateTime TransactionDate { get; set; }
    public bool FixReceptionBalance { get; set; }
    public Bank Bank { get; set; }

}

/// <summary>
/// Wraps one reception id; a transaction holds a list of these rather than plain ints.
/// </summary>
public class BankTransactionReceptionId
{
    public int ReceptionId { get; set; }
}
