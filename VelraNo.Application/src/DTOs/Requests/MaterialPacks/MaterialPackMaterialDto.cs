namespace VelraNo.Application.DTOs.Requests.MaterialPacks;

/// <summary>
/// One material of a pack: the center's material insurance amount and its count.
/// </summary>
public class MaterialPackMaterialDto
{
    public int MaterialInsuranceAmountId { get; set; }
    public decimal Count { get; set; }
}
