using VelraNo.Domain.Entities.MaterialSale;

namespace VelraNo.Application.DTOs.Requests.Factor;

public class CalculateFactorDetailsDto
{
    public ICollection<global::VelraNo.Domain.Entities.Material> Materials { get; set; }
    public ICollection<global::VelraNo.Domain.Entities.MaterialSale.SaleFactorDetail> SaleFactorDetails { get; set; }
    public int? SupplementInsuranceId { get; set; }
    public int InsuranceId { get; set; }
}
