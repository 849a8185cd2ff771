/*
 * Input for an income account document. It names a bank accounting object, a subsidiary account,
 * an amount, a reason and a register date.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public class CreateIncomeAccountDocumentDto
{
    public int? FinancialYearId { get; set; }
    public DateTime RegisterDate { get; set; }
    public string Reason { get; set; }
    public int BankAccountingObjectId { get; set; }
    public long Amount { get; set; }
    public int SubsidiaryAccountId { get; set; }
}
