/*
 * One pack with its materials and its service details.
 */
namespace VelraNo.Application.DTOs.Requests.MaterialPacks;

public class GetMaterialPackByIdResponse
{
    /// <summary>
    /// Nullable collection, so a pack without linked service details may leave it null.
    /// </summary>
    public ICollection<ServiceDetail>? ServiceDetails { get; set; }
    public int Id { get; set; }
    public string Name { get; set; }
    public List<MaterialPackMaterialResponse> Materials { get; set; }
}
