namespace VelraNo.Application.DTOs.Requests.ServiceDetailLabelGroups;

public class GetServiceDetailLabelSelectListResponse
{
}
