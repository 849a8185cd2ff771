/*
 * One assistant's salary summary: identity, reception and service counts and totals, and a list of
 * Detail rows that starts empty.
 */
namespace VelraNo.Application.DTOs.Responses.AssistantSalary;

public class GetAssistantSalarySummaryResponse
{
    public List<Detail> List { get; set; } = [];
    public int AssistantId { get; set; }
    public string? NationalCode { get; set; }
    public string AssistantName { get; set; }
    public int DefaultReceptionCount { get; set; }
    public int AssistantServiceCount { get; set; }
    public long AssistantServiceCost { get; set; }
    public int AssistantReceptionCount { get; set; }
    public long AssistantPrice { get; set; }

    /// <summary>
    /// Detail has the same columns as the salary summary export row plus AssistantId, so each row
    /// can be copied field by field into that export shape.
    /// </summary>
    public class Detail
    {
        public int AssistantId { get; set; }
        public string AssistantFullName { get; set; }
        public long ServiceCost { get; set; }
        public long AssistantDiscount { get; set; }
        public long AssistantShareAmount { get; set; }
        public long Benefits { get; set; }
        public long MonthlyWork { get; set; }
        public long Deductions { get; set; }
        public long CenterShareAmount { get; set; }
        public int ReceptionCount { get; set; }
        public int PatientCount { get; set; }
    }
}
