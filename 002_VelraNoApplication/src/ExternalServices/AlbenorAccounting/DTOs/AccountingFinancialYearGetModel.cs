
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingFinancialYearGetModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public string Search { get; set; }
        public int Page { get; set; }
        public string? Size { get; set; }
    }

    public record Response
    {
    }
}
