namespace VelraNo.Application.DTOs.Requests.ReceptionServiceGroup;

public class GetReceptionServiceGroupDto
{
}
