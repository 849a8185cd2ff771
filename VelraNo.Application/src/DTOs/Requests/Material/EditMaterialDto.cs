/*
 * Holds the create fields plus the Id of the material.
 */
namespace VelraNo.Application.DTOs.Requests.Material;

public class EditMaterialDto : CreateMaterialDto
{
    public int Id { get; set; }
}
