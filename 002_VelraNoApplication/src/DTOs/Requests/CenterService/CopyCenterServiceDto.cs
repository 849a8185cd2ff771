using VelraNo.Application.DTOs.Responses.Assitant;

namespace VelraNo.Application.DTOs.Requests.CenterService;

public class CopyCenterServiceDto
{
    public List<AssistantCenterResponse> Offices { get; set; }
    public List<AssistantCenterResponse> Clinics { get; set; }
    public List<int> CenterServiceIds { get; set; }
}
