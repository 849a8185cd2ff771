namespace VelraNo.Application.DTOs.Requests.MaterialGroup;

public class GetMaterialGroupResponse
{
}
