namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingCreateInstallmentModel
{
    public record Request : BaseAlbenorAccountingByCenterRequest
    {
    }

    public record Response
    {
    }
}
