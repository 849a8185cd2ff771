/*
 * Input for an administrative cost account document. It names a bank and a cost accounting object,
 * an amount, a register date and a description, with an optional clinic or office.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public class CreateAdministrativeCostAccountDocumentRequestDto
{
    public int? FinancialYearId { get; set; }
    public DateTime RegisterDate { get; set; }
    public string AccountDocumentDescription { get; set; }
    /// <summary>
    /// Reuses the cheque shape of AccountingAddAccountDocumentModel.Request and starts as an empty
    /// list.
    /// </summary>
    public List<AccountingAddAccountDocumentModel.Request.CheckDto> Checks { get; set; } = [];
    public int BankAccountingObjectId { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public int CostAccountingObjectId { get; set; }
    public long Amount { get; set; }
}
