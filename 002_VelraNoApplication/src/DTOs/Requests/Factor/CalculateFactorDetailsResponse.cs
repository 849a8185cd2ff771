using VelraNo.Domain.Entities.MaterialSale;

namespace VelraNo.Application.DTOs.Requests.Factor;

public class CalculateFactorDetailsResponse
{
    public ICollection<global::VelraNo.Domain.Entities.Material> Materials { get; set; }
    public ICollection<global::VelraNo.Domain.Entities.MaterialSale.SaleFactorDetail> SaleFactorDetails { get; set; }
    public string SaleFactorPayments { get; set; }

    public class MaterialInfo
    {
    }
}
