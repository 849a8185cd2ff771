using VelraNo.Application.DTOs.Responses.Doctor;

namespace VelraNo.Application.DTOs.Requests.ReceptionServiceGroupService;

/// <summary>
/// A service of a reception service group for selection, with its cost and materials.
/// </summary>
public class GetReceptionServiceGroupServiceSelectListDto
{
    public int Id { get; set; }
    public int ServiceDetailId { get; set; }
    public string Title { get; set; }
    public long ServiceCost { get; set; }
    public List<GetCenterServiceMaterialResponse> CenterServiceMaterials { get; set; }
}
