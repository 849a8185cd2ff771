namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingCreateTaxInvoiceModel;

public record AccountingCreateTaxInvoiceModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
    }

    public record Response
    {
    }
}
