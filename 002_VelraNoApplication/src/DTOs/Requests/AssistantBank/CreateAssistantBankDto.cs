namespace VelraNo.Application.DTOs.Requests.AssistantBank;

public class CreateAssistantBankDto
{
    public string Name { get; set; }
    public string AccountClassification { get; set; }
    public int AirplayNumber { get; set; }
    public int AssistantId { get; set; }
    public string BankAccountType { get; set; }
}
