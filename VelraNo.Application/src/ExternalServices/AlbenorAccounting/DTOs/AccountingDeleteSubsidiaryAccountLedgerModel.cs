/*
 * A deletion request naming its subsidiary account ledger by Id alone.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingDeleteSubsidiaryAccountLedgerModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
    }
}
