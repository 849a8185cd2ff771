namespace VelraNo.Application.DTOs.Requests.MaterialUnitType;

public class GetMaterialUnitTypeSelectListResponse
{
}
