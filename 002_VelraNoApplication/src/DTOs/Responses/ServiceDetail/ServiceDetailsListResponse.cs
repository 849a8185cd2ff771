namespace VelraNo.Application.DTOs.Responses.ServiceDetail;

public class ServiceDetailsListResponse
{
}
