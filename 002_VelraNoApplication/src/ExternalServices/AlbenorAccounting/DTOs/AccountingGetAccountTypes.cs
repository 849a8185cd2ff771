namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingGetAccountTypes
{
    public record Request : BaseAlbenorAccountingRequest
    {
    }

    public record Response
    {
    }
}
