using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A center's rule for requesting money from one of its bank accounts (the card side) to another
/// (the receiving account), with the amount limits and how often a day it may be asked for.
/// </summary>
public class CenterBankAccountRule : BaseEntity
{
    /// <summary>
    /// The center's unique id, as BaseCenterDto.CenterId carries it.
    /// </summary>
    public string CenterId { get; set; }
    public int? BankCardId { get; set; }
    public Bank BankCard { get; set; }
    public int? BankAccountNumberId { get; set; }
    public Bank BankAccountNumber { get; set; }
    public long LowerLimit { get; set; }
    public long UpperLimit { get; set; }
    public long RequestedAmount { get; set; }
    public int MaxRequestCountPerDay { get; set; }
    public bool RequestButton { get; set; }
    public bool IsActive { get; set; }
    public bool IsRequestableAmount { get; set; }
    public string? Description { get; set; }
}
