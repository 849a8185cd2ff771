using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
namespace VelraNo.Application.ExternalServices.AlbenorAccounting;

public record AccountingSalesOverviewByProfitAndLossModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public DateTime From { get; set; }
        public DateTime UpTo { get; set; }
    }

    /// <summary>The server's profit and loss per sale line, in the shape the program's overview takes.</summary>
    public record Response
    {
        public string List { get; set; }
        public List<VelraNo.Application.DTOs.Requests.SaleFactors.SaleOverviewByProfitAndLossResponse.Detail> Details { get; set; } = [];
    }
}
