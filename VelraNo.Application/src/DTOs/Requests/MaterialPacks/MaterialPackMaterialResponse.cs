namespace VelraNo.Application.DTOs.Requests.MaterialPacks;

/// <summary>
/// One material of a pack: its insurance amount, the material's name as Title, and its count.
/// </summary>
public class MaterialPackMaterialResponse
{
    public int Id { get; set; }
    public int MaterialInsuranceAmountId { get; set; }
    public string Title { get; set; }
    public decimal Count { get; set; }
}
