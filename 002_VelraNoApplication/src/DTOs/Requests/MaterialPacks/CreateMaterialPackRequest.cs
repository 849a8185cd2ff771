namespace VelraNo.Application.DTOs.Requests.MaterialPacks;

public class CreateMaterialPackRequest
{
    public ICollection<global::VelraNo.Domain.Entities.Material> Materials { get; set; }
}
