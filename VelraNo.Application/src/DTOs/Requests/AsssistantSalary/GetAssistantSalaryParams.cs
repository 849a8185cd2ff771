/*
 * Salary query for an assistant by year and month; it also carries SearchAssistantsId and a
 * YearMonth value.
 */
namespace VelraNo.Application.DTOs.Requests.AsssistantSalary;

public class GetAssistantSalaryParams
{
    public int Year { get; set; }
    public int Month { get; set; }
    public int AssistantId { get; set; }
    public int SearchAssistantsId { get; set; }
    public int YearMonth { get; set; }
}
