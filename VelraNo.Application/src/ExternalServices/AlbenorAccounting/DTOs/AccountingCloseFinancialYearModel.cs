/*
 * A close-financial-year request adding no fields beyond its base.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingCloseFinancialYearModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
    }
}
