/*
 * Only a request type, adding no fields to its base.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingCreateSubsidiaryAccountLedgerModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
    }
}
