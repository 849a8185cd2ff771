/*
 * Bank transaction moving an amount from SourceBankId to BankId, with a transaction date and an
 * optional accounting document id. The parameterless constructor leaves defaults. The other
 * constructor takes the date last, after the document id, and stores it in TransactionDate.
 */
namespace VelraNo.Application.DTOs.Requests.BankTransaction;

public class CreateBankTransactionForTransferFromBank
{
    public CreateBankTransactionForTransferFromBank()
    {
    }

    public CreateBankTransactionForTransferFromBank(int bankId, int sourceBankId, long amount, int? accountDocumentId, DateTime date)
    {
        BankId = bankId;
        SourceBankId = sourceBankId;
        Amount = amount;
        AccountDocumentId = accountDocumentId;
        TransactionDate = date;
    }

    public int SourceBankId { get; set; }
    public int BankId { get; set; }
    public long Amount { get; set; }
    public DateTime TransactionDate { get; set; }
    public int? AccountDocumentId { get; set; }
}
