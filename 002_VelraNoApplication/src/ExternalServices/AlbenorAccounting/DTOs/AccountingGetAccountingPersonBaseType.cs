namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingGetAccountingPersonBaseType
{
    public record Request : BaseAlbenorAccountingRequest
    {
    }

    public record Response
    {
    }
}
