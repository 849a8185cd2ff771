/*
 * A request with no fields, and a response giving one accounting object id with parts in the
 * feature installment model's part shape.
 */
using VelraNo.Application.DTOs.Responses.AccountingReport;

namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingGetOverdoueInstallmentModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
    }

    public record Response
    {
        public List<AccountingGetFeatureInstallmentModel.InstallmentPart> Parts { get; set; }
        public int AccountingObjectId { get; set; }
    }
}
