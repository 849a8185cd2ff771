namespace VelraNo.Application.DTOs.Requests.SaleFactors;

/// <summary>
/// One material's sales sum in the sales overview.
/// </summary>
public class SaleOverviewMaterialResponse
{
    public int Id { get; set; }
    public string? Name { get; set; }
    public decimal Sum { get; set; }
}
