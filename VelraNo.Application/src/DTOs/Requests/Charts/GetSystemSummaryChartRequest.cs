/*
 * Asks for summary charts of one year, from a month up to an optional end month.
 */
namespace VelraNo.Application.DTOs.Requests.Charts;

public class GetSystemSummaryChartRequest
{
    public int FromMonth { get; set; }
    public int? ToMonth { get; set; }
    public int Year { get; set; }
}
