namespace VelraNo.Application.DTOs.Requests.MaterialPacks;

public class GetMaterialPackByIdResponse
{
    public ICollection<ServiceDetail>? ServiceDetails { get; set; }
    public string Name { get; set; }
}
