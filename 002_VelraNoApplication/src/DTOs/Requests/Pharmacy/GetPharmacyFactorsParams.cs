using VelraNo.Application.DTOs.Requests.Gallery;
using VelraNo.Application.DTOs.Requests.LaboratoryReport;

namespace VelraNo.Application.DTOs.Requests.Pharmacy;

public class GetPharmacyFactorsParams
{
    public DateTime From { get; set; }
    public DateTime UpTo { get; set; }
    public int MaterialId { get; set; }
    public string DebtMoreThan { get; set; }
    public OrderBy? OrderBy { get; set; }
    public global::VelraNo.Application.DTOs.Requests.Gallery.OrderType? OrderType { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
