using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
namespace VelraNo.Application.ExternalServices.AlbenorAccounting;

public record AccountingSalesOverviewByMaterialModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public DateTime From { get; set; }
        public DateTime UpTo { get; set; }
    }

    /// <summary>The server's sales per material, in the shape the program's overview takes.</summary>
    public record Response
    {
        public decimal Sum { get; set; }
        public List<VelraNo.Application.DTOs.Requests.SaleFactors.SaleOverviewMaterialResponse> Materials { get; set; } = [];
    }
}
