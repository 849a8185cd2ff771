namespace VelraNo.Application.DTOs.Requests.Report;

/// <summary>
/// The present/absent report's filter: a clinic (none or 0 for all), a contract type and the
/// period the receptions were made in.
/// </summary>
public class GetReceptionResultReportParams
{
    public int? CenterId { get; set; }
    public int? PersonContractedTypeId { get; set; }
    public DateTime? beginValue { get; set; }
    public DateTime? endValue { get; set; }
}
