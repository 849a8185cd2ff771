/*
 * Loads a reception's payments together with their bank, and stages payment removals.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Repository;

public class ReceptionPaymentsRepository : IReceptionPaymentsRepository
{
    private readonly ApplicationDbContext _context;

    public ReceptionPaymentsRepository(ApplicationDbContext context)
    {
        _context = context;
    }

    public async Task<List<ReceptionPayment>> GetAllByReceptionIdAsync(int id)
    {
        // Results are untracked, but identity resolution makes payments that share a bank share
        // one Bank instance.
        return await _context.ReceptionPayments
            .AsNoTrackingWithIdentityResolution()
            .Include(x=>x.Bank)
            .Where(x => x.ReceptionId == id)
            .ToListAsync();
    }

    public void Remove(List<ReceptionPayment> items)
    {
        // RemoveRange attaches untracked payments, such as those loaded above, and marks them
        // Deleted.
        _context.RemoveRange(items);
    }
}
