/*
 * New count for the center service material with this Id.
 */
namespace VelraNo.Application.DTOs.Requests.CenterServiceMaterial;

public class UpdateCenterServiceMaterialDto
{
    public int Id { get; set; }
    public int Count { get; set; }
}
