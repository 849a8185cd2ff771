/*
 * Finds an assistant's center service in a clinic or office by service detail, title or custom
 * service id.
 */
namespace VelraNo.Application.DTOs.Requests.Assistant;

public class GetAssistantCenterServiceIdParams
{
    public int AssistantId { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public int? ServiceDetailId { get; set; }
    public string Title { get; set; }
    public int? CustomCenterServiceId { get; set; }
}
