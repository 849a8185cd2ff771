/*
 * A new bank account for the assistant with this id: name, account type, optional classification
 * and AirplayNumber.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.AssistantBank;

public class CreateAssistantBankDto
{
    public string Name { get; set; }
    public BankAccountClassification? AccountClassification { get; set; }
    public string AirplayNumber { get; set; }
    public int AssistantId { get; set; }
    public BankAccountType BankAccountType { get; set; }
}
