namespace VelraNo.Application.DTOs.Requests.Report;

public class GetSaleFactorReportParameters
{
    public int CenterId { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public int MaterialId { get; set; }
    public List<int> InsuranceIds { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
