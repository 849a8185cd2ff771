/*
 * Salary summary request for several assistants, with year and month, a From–To date range, and Y
 * and M.
 */
namespace VelraNo.Application.DTOs.Requests.AsssistantSalary;

public class GetAssistantSalarySummaryRequest
{
    public int Year { get; set; }
    public int Month { get; set; }
    public int[] AssistantIds { get; set; }
    public DateTime From { get; set; }
    public DateTime To { get; set; }
    public int Y { get; set; }
    public int M { get; set; }
}
