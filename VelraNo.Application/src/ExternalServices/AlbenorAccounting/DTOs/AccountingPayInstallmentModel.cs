/*
 * Pays an installment: the request adds only a creator id to the inherited access token.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingPayInstallmentModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public string CreatorId { get; set; }
    }

    public record Response
    {
    }
}
