/*
 * Tax info update request holding nothing beyond the inherited access token.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingUpdateTaxInfoModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
    }
}
