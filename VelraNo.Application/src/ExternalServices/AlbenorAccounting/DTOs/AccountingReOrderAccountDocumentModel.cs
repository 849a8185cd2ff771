/*
 * Request to reorder account documents; its financial year id is nullable and may be left unset.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingReOrderAccountDocumentModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int? FinancialYearId { get; set; }
    }
}
