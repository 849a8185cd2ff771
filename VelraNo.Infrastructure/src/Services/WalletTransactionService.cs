/*
 * Checks, through an injected database context, whether a reception has any wallet transaction
 * flagged both archived and deleted, reading without change tracking.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Infrastructure.Services;

public class WalletTransactionService : IWalletTransactionService, ITransientDependency
{
    #region Ctor

    private ApplicationDbContext _context;

    public WalletTransactionService(ApplicationDbContext context)
    {
        _context = context;
    }

    #endregion

    public async Task<bool> WasItReset(int receptionId)
    {
        // True only when one row has both flags; rows only archived or only deleted give false.
        return await _context.WalletTransactions.AsNoTracking().AnyAsync(x =>
            x.IsArchived && x.IsDelete && x.ReceptionId == receptionId);
    }
}
