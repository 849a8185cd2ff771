namespace VelraNo.Application.DTOs.Requests.Report;

/// <summary>
/// The bank-rule reports' filter: the center (the current one when none is given) and the range
/// the requested amount must fall in.
/// </summary>
public class GetCenterBankAccountRulesReportRequest
{
    public string CenterId { get; set; }
    public long? LowerLimit { get; set; }
    public long? UpperLimit { get; set; }
}

/// <summary>
/// The card-rules report takes the same filter.
/// </summary>
public class GetCenterBankCardRulesReportRequest : GetCenterBankAccountRulesReportRequest;
