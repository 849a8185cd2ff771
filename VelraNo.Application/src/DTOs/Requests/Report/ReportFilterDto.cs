using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.Report;

/// <summary>
/// Filters of the daily receipts report and the balance sheet. The dates are Persian (yyyy/MM/dd)
/// and apply only when both are given; UserId 0 means no user; a record range applies only with
/// SearchByRecord; an empty AccessToPages keeps every creator.
/// </summary>
public class ReportFilterDto
{
    public string FromDate { get; set; }
    public string ToDate { get; set; }
    public int UserId { get; set; }
    public ReportServiceTypeEnum? ServiceType { get; set; }
    public TreatmentPlanDayReportEnum? TreatmentPlanDay { get; set; }
    public List<int> AccessToPages { get; set; }
    public ReportFilterTypeEnum? ReportFilterType { get; set; }
    public bool SearchByRecord { get; set; }
    public int? FromRecordId { get; set; }
    public int? ToRecordId { get; set; }
    public ReceptionSourceTypeEnum ReceptionCenter { get; set; }
}
