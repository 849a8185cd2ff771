namespace VelraNo.Application.DTOs.Requests.MaterialPacks;

public class UpdateMaterialPackRequest
{
    public int Id { get; set; }
}
