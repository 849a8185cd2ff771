namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingCreateInstallmentModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
    }

    public record Response
    {
    }
}
