namespace VelraNo.Application.DTOs.Requests.SaleFactors;

public class SaleOverviewByMaterialResponse
{
    public long Sum { get; set; }
    public ICollection<global::VelraNo.Domain.Entities.Material> Materials { get; set; }
}
