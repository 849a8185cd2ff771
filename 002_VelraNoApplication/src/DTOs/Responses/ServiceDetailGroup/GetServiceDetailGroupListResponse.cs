namespace VelraNo.Application.DTOs.Responses.ServiceDetailGroup;

public class GetServiceDetailGroupListResponse
{
}
