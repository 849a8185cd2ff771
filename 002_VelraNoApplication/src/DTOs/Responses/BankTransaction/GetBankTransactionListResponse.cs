namespace VelraNo.Application.DTOs.Responses.BankTransaction;

public class GetBankTransactionListResponse
{
}
