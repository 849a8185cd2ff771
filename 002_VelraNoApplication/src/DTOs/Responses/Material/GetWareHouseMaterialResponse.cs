namespace VelraNo.Application.DTOs.Responses.Material;

public class GetWareHouseMaterialResponse
{
}
