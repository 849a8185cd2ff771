namespace VelraNo.Application.DTOs.Responses.Report;

/// <summary>
/// One bank rule of a center: its limits, the source and receiving account numbers and whether
/// it may be requested.
/// </summary>
public class GetCenterBankAccountRulesReportResponse
{
    public int CenterBankAccountRuleId { get; set; }
    public int? BankCardId { get; set; }
    public long LowerLimit { get; set; }
    public long UpperLimit { get; set; }
    public string SourceAccount { get; set; }
    public string ToAccount { get; set; }
    public int MaxRequestCountPerDay { get; set; }
    public bool RequestButton { get; set; }
    public bool IsActive { get; set; }
    public long RequestedAmount { get; set; }
    public bool IsRequestableAmount { get; set; }
    public string? Description { get; set; }
}
