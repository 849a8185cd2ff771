namespace VelraNo.Application.DTOs.Requests.Material;

public class EditMaterialDto
{
    public int Id { get; set; }
}
