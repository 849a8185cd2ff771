namespace VelraNo.Application.DTOs.Requests.AsssistantSalary;

public class GetAssistantSalarySummaryRequest
{
    public int Year { get; set; }
    public int Month { get; set; }
    public int[] AssistantIds { get; set; }
    public DateTime From { get; set; }
    public DateTime To { get; set; }
    public string Y { get; set; }
    public string M { get; set; }
}
