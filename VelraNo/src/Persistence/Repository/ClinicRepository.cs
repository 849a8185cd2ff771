/*
 * Looks up clinics without change tracking, either by public Guid or by integer key.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Repository
{
    public class ClinicRepository(ApplicationDbContext context) : IClinicRepository
    {
        /// <summary>
        /// centerId must parse as a Guid or Guid.Parse throws; an unknown Guid yields null.
        /// </summary>
        public async Task<string?> GetName(string centerId)
            => await context.Clinics
                .AsNoTracking()
                .Where(p => p.UniqeId == Guid.Parse(centerId))
                .Select(p => p.Name)
                .FirstOrDefaultAsync();

        /// <summary>
        /// Returns null when no clinic has this id.
        /// </summary>
        public async Task<Clinic?> GetById(int id) => await context.Clinics
            .Where(x => x.Id == id)
            .AsNoTracking()
            .FirstOrDefaultAsync();
    }
}
