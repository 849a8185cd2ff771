using VelraNo.Application.Extensions;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.AssistantBank;

/// <summary>
/// Shape of one of an assistant's bank accounts as returned.
/// </summary>
public class GetAssistantBanksDto
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string AccountNumber { get; set; }
    public int? AssistantId { get; set; }
    public BankAccountType AccountTypeId { get; set; }
    public string AccountTypeName => AccountTypeId.GetDisplayName();
    public BankAccountClassification? AccountClassification { get; set; }
}
