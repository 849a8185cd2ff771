namespace VelraNo.Application.DTOs.Requests.Factor;

/// <summary>
/// One line of a sale factor: the material insurance amount sold, its count and its price split.
/// </summary>
public class SaleFactorDetailDto
{
    public int MaterialInsuranceAmountId { get; set; }
    public decimal UnitPrice { get; set; }
    public long InsuranceShareAmount { get; set; }
    public long SupplementInsuranceShareAmount { get; set; }
    public long UserShareAmount { get; set; }
    public decimal Count { get; set; }
    public long Discount { get; set; }
}
