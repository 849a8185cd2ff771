/*
 * Request for an installment plan on one accounting object, built on the by-center base: a title
 * plus parts in the update model's part shape.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingCreateInstallmentModel
{
    public record Request : BaseAlbenorAccountingByCenterRequest
    {
        public int AccountingObjectId { get; set; }
        public string Title { get; set; }
        public List<AccountingUpdateInstallmentModel.Part> Parts { get; set; } = [];
    }

    public record Response
    {
    }
}
