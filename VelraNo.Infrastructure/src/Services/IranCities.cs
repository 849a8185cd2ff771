/*
 * Answers whether a city id exists in the IranCities table and is registered as a transient
 * dependency.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Persistence.DataContext;
using Microsoft.EntityFrameworkCore;

namespace VelraNo.Infrastructure.Services
{
    public class IranCities : IIranCities, ITransientDependency
    {
        private ApplicationDbContext _context;
        public IranCities(ApplicationDbContext context)
        {
            _context = context;
        }


        public async Task<bool> IsExistAsync(int cityId)
        {
            // Only existence is checked and no city data is loaded; the result is false for an
            // unknown id.
            return await _context.IranCities.AnyAsync(x => x.Id == cityId);

        }
    }
}
