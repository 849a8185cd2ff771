using VelraNo.Domain.Entities.MaterialSale;

namespace VelraNo.Application.DTOs.Requests.Pharmacy;

public class UpdatePharmacyFactorDto
{
    public int WareHouseId { get; set; }
    public long Paid { get; set; }
    public long Payable { get; set; }
    public int Id { get; set; }
    public ICollection<SaleFactorDetail> SaleFactorDetails { get; set; }
    public DateTime SaleDate { get; set; }
}
