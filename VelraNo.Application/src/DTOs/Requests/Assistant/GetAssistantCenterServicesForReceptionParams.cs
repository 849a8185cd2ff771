/*
 * Filter of an assistant's center services for a reception. It can narrow by clinic or office,
 * insurance contract, insurer and contract type, service detail or group, title, custom id, Tamin
 * service codes, national codes and the lab-reception flag.
 */
namespace VelraNo.Application.DTOs.Requests.Assistant;

public class GetAssistantCenterServicesForReceptionParams
{
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public int AssistantId { get; set; }
    public bool HasServiceAccess { get; set; }
    public int? InsuranceContractId { get; set; }
    public int? InsuranceId { get; set; }
    public int? ServiceDetailId { get; set; }
    public string Title { get; set; }
    public int? CustomCenterServiceId { get; set; }
    public InsuranceContractType? ContractType { get; set; }
    public string[] TaminSrvCodes { get; set; }
    public string[] NationalCodes { get; set; }
    public int? ServiceDetailGroupId { get; set; }
    public bool? ShowInLabReception { get; set; }
}
