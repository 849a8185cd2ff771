/*
 * Checks whether a body organ id exists, across all centers, since no center filter is applied.
 */
namespace VelraNo.Persistence.Repository
{
    using VelraNo.Domain.Repository;
    using Microsoft.EntityFrameworkCore;
    using VelraNo.Persistence.DataContext;

    public class BodyOrganRepository(ApplicationDbContext context): IBodyOrganRepository
    {
        public async Task<bool> IsExist(int id)
        {
            return await context.BodyOrgans.AsNoTracking()
                .AnyAsync(x => x.Id == id);
        }
    }
}
