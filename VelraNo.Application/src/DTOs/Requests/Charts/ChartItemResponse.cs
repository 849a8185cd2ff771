namespace VelraNo.Application.DTOs.Requests.Charts;

/// <summary>
/// One point of a chart series: its label (e.g. the month) and its value.
/// </summary>
public class ChartItemResponse<T>
{
    public string Label { get; set; }
    public T Value { get; set; }
}
