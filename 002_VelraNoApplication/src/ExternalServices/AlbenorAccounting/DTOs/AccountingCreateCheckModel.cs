namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingCreateCheckModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
    }

    public record Response
    {
    }
}
