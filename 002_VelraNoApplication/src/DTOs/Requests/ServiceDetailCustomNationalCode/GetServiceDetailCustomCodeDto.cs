namespace VelraNo.Application.DTOs.Requests.ServiceDetailCustomNationalCode;

public class GetServiceDetailCustomCodeDto
{
}
