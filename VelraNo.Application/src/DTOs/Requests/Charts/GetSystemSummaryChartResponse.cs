/*
 * The system summary charts, one series per measure. They cover reception and done-service counts,
 * done-service and material sale amounts, patients by gender and e-prescriptions. Each list starts
 * empty rather than null.
 */
namespace VelraNo.Application.DTOs.Requests.Charts;

public class GetSystemSummaryChartResponse
{
    public List<ChartItemResponse<int>> ReceptionsCount { get; set; } = new();
    public List<ChartItemResponse<int>> DoneServicesCount { get; set; } = new();
    public List<ChartItemResponse<long>> DoneServicesAmount { get; set; } = new();
    public List<ChartItemResponse<long>> SalesMaterialsAmount { get; set; } = new();
    public List<ChartItemResponse<PatientChartItemResponse>> PatientsCount { get; set; } = new();
    public List<ChartItemResponse<int>> EPrescribes { get; set; } = new();
}
