namespace VelraNo.Application.DTOs.Requests.Charts;

/// <summary>
/// The patients of a chart point by gender.
/// </summary>
public class PatientChartItemResponse
{
    public int Male { get; set; }
    public int Female { get; set; }
}
