/*
 * Request to copy assistant service settings. It names service detail ids, assistant ids and
 * assistant center service ids, a clinic or office, a doctor and ReceiveOfficeId.
 * CopyAssistantSetting and AssistantServicesDto are plain strings.
 */
namespace VelraNo.Application.DTOs.Requests.Assistant;

public class CopyAssistantServiceDto
{
    public string CopyAssistantSetting { get; set; }
    public List<int> ServiceDetailIds { get; set; }
    public int[] AssistantIds { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public string AssistantServicesDto { get; set; }
    public List<int> AssistantCenterServiceIds { get; set; }
    public int AssistantId { get; set; }
    public int DoctorId { get; set; }
    public int ReceiveOfficeId { get; set; }
}
