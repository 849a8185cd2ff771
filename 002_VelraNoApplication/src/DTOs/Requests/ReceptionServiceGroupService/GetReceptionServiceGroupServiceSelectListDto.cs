namespace VelraNo.Application.DTOs.Requests.ReceptionServiceGroupService;

public class GetReceptionServiceGroupServiceSelectListDto
{
}
