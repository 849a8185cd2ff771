/*
 * Pack list entry. RoleTitles holds the role titles as a single string.
 */
namespace VelraNo.Application.DTOs.Requests.MaterialPacks;

public class GetMaterialPackResponse
{
    public int Id { get; set; }
    public bool IsDelete { get; set; }
    public string RoleTitles { get; set; }
    public string Name { get; set; }
}
