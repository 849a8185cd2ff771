namespace VelraNo.Application.DTOs.Responses.BankTransaction;

/// <summary>
/// The Excel row of a bank transaction of the list.
/// </summary>
public class GetBankTransactionListExportToExcelResponse
{
    public string BankName { get; set; }
    public long Amount { get; set; }
    public string Type { get; set; }
    public string Description { get; set; }
    public DateTime TransactionDate { get; set; }
    public string PersonFullName { get; set; }
    public string CreatorFullName { get; set; }
}
