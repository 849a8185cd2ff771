namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingGetAccountingPersonSubType
{
    public record Request : BaseAlbenorAccountingRequest
    {
    }

    public record Response
    {
    }
}
