/*
 * Holds a pack name and the list of materials placed in it.
 */
namespace VelraNo.Application.DTOs.Requests.MaterialPacks;

public class CreateMaterialPackRequest
{
    public string Name { get; set; }
    public List<MaterialPackMaterialDto> Materials { get; set; }
}
