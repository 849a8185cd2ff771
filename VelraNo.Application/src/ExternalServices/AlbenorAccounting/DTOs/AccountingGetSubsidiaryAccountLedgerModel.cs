
/*
 * Subsidiary account ledger request by search text, order number and subsidiary account id; the
 * response declares no members.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingGetSubsidiaryAccountLedgerModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public string Search { get; set; }
        public int OrderNumber { get; set; }
        public int SubsidiaryAccountId { get; set; }
    }

    public record Response
    {
    }
}
