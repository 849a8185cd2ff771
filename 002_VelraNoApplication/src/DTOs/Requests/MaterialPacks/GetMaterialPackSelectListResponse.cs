namespace VelraNo.Application.DTOs.Requests.MaterialPacks;

public class GetMaterialPackSelectListResponse
{
}
