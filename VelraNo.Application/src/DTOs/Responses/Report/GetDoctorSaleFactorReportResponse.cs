namespace VelraNo.Application.DTOs.Responses.Report;

/// <summary>
/// One service in a doctor's sale report: how many were sold (free child services counted in),
/// the unit price and the totals.
/// </summary>
public class GetDoctorSaleFactorReportResponse
{
    public string ServiceName { get; set; }
    public int SaleCount { get; set; }
    public int FreeServiceCount { get; set; }
    public long UnitPrice { get; set; }
    public long TotalServiceDetailCost { get; set; }
    public long TotalPatientDiscount { get; set; }
    public long TotalServiceCost { get; set; }
}
