/*
 * Assistant service shares for one assistant and doctor in a clinic or office. CenterServices
 * holds the per-service shares; AssistantCenterServiceDtos is a plain string and
 * AssistantCenterServices an optional entity collection.
 */
namespace VelraNo.Application.DTOs.Requests.Assistant;

public class AddAssistantCenterServiceDto
{
    public string AssistantCenterServiceDtos { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public int AssistantId { get; set; }
    public IEnumerable<AssistantCenterServiceDto> CenterServices { get; set; }
    public ICollection<AssistantCenterService>? AssistantCenterServices { get; set; }
    public int DoctorId { get; set; }
}
