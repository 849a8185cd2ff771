/*
 * Answers whether a general health info group with the given id exists after FilterCenter narrows
 * the groups by the caller's center info. The check runs as one existence query.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Persistence.Repository;

public class GeneralHealthInfoGroupRepository(ApplicationDbContext context) : IGeneralHealthInfoGroupRepository
{
    public async Task<bool> IsExist(int id, BaseCenterDto centerInfo)
    {
        return await context.GeneralHealthInfoGroups.FilterCenter(centerInfo).AnyAsync(x => x.Id == id);
    }
}
