namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.SaleFactor;

public record AccountingGetSaleFactorByIdModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
    }

    public record Response
    {
    }
}
