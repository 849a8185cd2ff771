/*
 * Contract with one check, which returns a bool for a reception id.
 */
namespace VelraNo.Application.Contracts.Services;

public interface IWalletTransactionService
{
    Task<bool> WasItReset(int receptionId);
}
