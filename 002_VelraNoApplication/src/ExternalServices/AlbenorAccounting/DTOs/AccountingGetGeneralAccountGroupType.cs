namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingGetGeneralAccountGroupType
{
    public record Request : BaseAlbenorAccountingRequest
    {
    }

    public record Response
    {
    }
}
