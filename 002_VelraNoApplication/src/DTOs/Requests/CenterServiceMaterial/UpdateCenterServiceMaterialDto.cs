namespace VelraNo.Application.DTOs.Requests.CenterServiceMaterial;

public class UpdateCenterServiceMaterialDto
{
    public int Id { get; set; }
}
