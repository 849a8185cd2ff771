/*
 * Reads, adds and removes a reception's assistant selections. Add and Remove only stage changes,
 * which the owner of the context must later save.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Repository;

public class ReceptionAssistantSelectedRepository : IReceptionAssistantSelectedRepository
{
    private readonly ApplicationDbContext _context;

    public ReceptionAssistantSelectedRepository(ApplicationDbContext context)
    {
        _context = context;
    }

    public void Add(ReceptionAssistantSelected item)
    {
        _context.ReceptionAssistantSelecteds.Add(item);
    }

    public async Task<List<ReceptionAssistantSelected>> GetAllByReceptionId(int receptionId)
    {
        // The query is tracked, so the returned rows can be passed straight to Remove. An unknown
        // reception id gives an empty list.
        return await _context.ReceptionAssistantSelecteds
            .Where(x => x.ReceptionId == receptionId)
            .ToListAsync();
    }

    public void Remove(List<ReceptionAssistantSelected> items)
    {
        _context.ReceptionAssistantSelecteds.RemoveRange(items);
    }
}
