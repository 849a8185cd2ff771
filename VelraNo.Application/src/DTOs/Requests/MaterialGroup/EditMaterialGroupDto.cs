/*
 * Holds the Id of the material group and its new title.
 */
namespace VelraNo.Application.DTOs.Requests.MaterialGroup;

public class EditMaterialGroupDto
{
    public int Id { get; set; }
    public string Title { get; set; }
}
