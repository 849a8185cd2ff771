namespace VelraNo.Application.DTOs.Requests.Wallet;

public class GetWalletTransactionDto
{
}
