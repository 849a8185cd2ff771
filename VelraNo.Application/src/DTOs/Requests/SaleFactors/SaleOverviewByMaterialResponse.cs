/*
 * Holds an overall decimal Sum and a Materials list that starts empty.
 */
namespace VelraNo.Application.DTOs.Requests.SaleFactors;

public class SaleOverviewByMaterialResponse
{
    public decimal Sum { get; set; }
    public List<SaleOverviewMaterialResponse> Materials { get; set; } = [];
}
