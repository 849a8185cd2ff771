/*
 * Answers an existence query over reception groups. It first narrows them with the FilterCenter
 * extension using the caller's center info, then tests the Id condition with AnyAsync in the
 * database.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Persistence.Repository;

public class ReceptionGroupsRepository : IReceptionGroupsRepository
{
    private readonly ApplicationDbContext _context;

    public ReceptionGroupsRepository(ApplicationDbContext context)
    {
        _context = context;
    }

    public async Task<bool> IsExist(int id, BaseCenterDto centerInfo)
    {
        return await _context.ReceptionGroups.FilterCenter(centerInfo).AnyAsync(x => x.Id != id);
    }
}
