namespace VelraNo.Application.DTOs.Responses.CenterService;

public class GetCenterServicesResponse
{
}
