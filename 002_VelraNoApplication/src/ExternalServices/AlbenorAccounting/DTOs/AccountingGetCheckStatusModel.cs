namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingGetCheckStatusModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
    }

    public record Response
    {
    }
}
