/*
 * Links a material insurance amount, with a count, to a center service detail.
 */
namespace VelraNo.Application.DTOs.Requests.CenterServiceMaterial;

public class AddCenterServiceMaterialDto
{
    public int MaterialInsuranceAmountId { get; set; }
    public int CenterServiceDetailId { get; set; }
    public int Count { get; set; }
}
