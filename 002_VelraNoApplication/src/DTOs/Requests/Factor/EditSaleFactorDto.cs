using VelraNo.Domain.Entities.MaterialSale;

namespace VelraNo.Application.DTOs.Requests.Factor;

public class EditSaleFactorDto
{
    public string WithoutInsurance { get; set; }
    public int WareHouseId { get; set; }
    public long Paid { get; set; }
    public long Payable { get; set; }
    public int Id { get; set; }
    public int ReceptionId { get; set; }
    public ICollection<SaleFactorDetail> SaleFactorDetails { get; set; }
    public DateTime SaleDate { get; set; }
}
