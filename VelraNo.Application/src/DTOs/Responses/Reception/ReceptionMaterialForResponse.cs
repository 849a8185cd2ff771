namespace VelraNo.Application.DTOs.Responses.Reception;

/// <summary>
/// A material used by a service of a reception, as printed on the receipt.
/// </summary>
public class ReceptionMaterialForResponse
{
    public decimal Count { get; set; }
    public int MaterialId { get; set; }
    public string InsuranceName { get; set; }
    public string MaterialName { get; set; }
    public long Price { get; set; }
    public string MaterialGroupName { get; set; }
    public int MaterialInsuranceAmountId { get; set; }
    public int? MaterialGroupId { get; set; }
}
