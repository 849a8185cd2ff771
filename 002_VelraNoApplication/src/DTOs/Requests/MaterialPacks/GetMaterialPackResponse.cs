namespace VelraNo.Application.DTOs.Requests.MaterialPacks;

public class GetMaterialPackResponse
{
    public string RoleTitles { get; set; }
    public string Name { get; set; }
}
