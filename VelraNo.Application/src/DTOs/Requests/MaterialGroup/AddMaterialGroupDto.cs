/*
 * Only a title is needed to add a material group.
 */
namespace VelraNo.Application.DTOs.Requests.MaterialGroup;

public class AddMaterialGroupDto
{
    public string Title { get; set; }
}
