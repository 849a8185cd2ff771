namespace VelraNo.Application.DTOs.Requests.CenterService;

public class CenterServiceDetailTeethDto
{
}
