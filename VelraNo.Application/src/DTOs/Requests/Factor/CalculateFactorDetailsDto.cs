using VelraNo.Domain.Entities.MaterialSale;

namespace VelraNo.Application.DTOs.Requests.Factor;

public class CalculateFactorDetailsDto
{
    public List<MaterialItem> Materials { get; set; } = [];

    /// <summary>One line to price: an insurance tariff of a material and the count sold.</summary>
    public class MaterialItem
    {
        public int MaterialInsuranceAmountId { get; set; }
        public decimal Count { get; set; }
    }

    public ICollection<global::VelraNo.Domain.Entities.MaterialSale.SaleFactorDetail> SaleFactorDetails { get; set; }
    public int? SupplementInsuranceId { get; set; }
    public int InsuranceId { get; set; }
}
