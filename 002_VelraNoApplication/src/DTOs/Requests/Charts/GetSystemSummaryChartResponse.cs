namespace VelraNo.Application.DTOs.Requests.Charts;

public class GetSystemSummaryChartResponse
{
    public int ReceptionsCount { get; set; }
    public int DoneServicesCount { get; set; }
    public long DoneServicesAmount { get; set; }
    public long SalesMaterialsAmount { get; set; }
    public int PatientsCount { get; set; }
    public string EPrescribes { get; set; }
}
