/*
 * Answers whether a reason-for-reference row with a given Id exists, using one AnyAsync database
 * query.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Repository;

public class ReasonForReferenceRepository : IReasonForReferenceRepository
{

    private readonly ApplicationDbContext _context;

    public ReasonForReferenceRepository(ApplicationDbContext context)
    {
        _context = context;
    }

    public async Task<bool> ExistsAsync(int reasonForReferenceId)
    {
        // AsNoTracking keeps this check out of the shared context's change tracker.
        return await _context.ReasonForReferences
            .AsNoTracking()
            .AnyAsync(x => x.Id == reasonForReferenceId);
    }
}
