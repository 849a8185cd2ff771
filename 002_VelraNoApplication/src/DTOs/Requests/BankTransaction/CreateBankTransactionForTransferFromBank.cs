namespace VelraNo.Application.DTOs.Requests.BankTransaction;

public class CreateBankTransactionForTransferFromBank
{
    public int SourceBankId { get; set; }
    public int BankId { get; set; }
    public long Amount { get; set; }
    public DateTime TransactionDate { get; set; }
    public int? AccountDocumentId { get; set; }
}
