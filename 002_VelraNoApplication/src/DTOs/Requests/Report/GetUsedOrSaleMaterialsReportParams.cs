namespace VelraNo.Application.DTOs.Requests.Report;

public class GetUsedOrSaleMaterialsReportParams
{
    public List<int> InsuranceIds { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
