/*
 * Reads the service cost of a single treatment period time service row by its id, using the
 * injected ApplicationDbContext.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Contracts.Services;
using VelraNo.Persistence.DataContext;
using System;
namespace VelraNo.Infrastructure.Services
{
    public class TreatmentPeriodTimeServicesService : ITreatmentPeriodTimeServicesService, ITransientDependency
    {
        private readonly ApplicationDbContext _context;

        public TreatmentPeriodTimeServicesService(ApplicationDbContext context)
        {
            _context = context;
        }


        public async Task<long?> GetServiceCostById(int treatmentPeriodServiceId)
        {
            // Only the ServiceCost column is projected. FirstOrDefaultAsync yields null when no
            // row matches the id, and the nullable long return passes that null on to the caller.
            return await _context.TreatmentPeriodTimeServices
                                 .Where(x => x.Id == treatmentPeriodServiceId)
                                 .Select(x => x.ServiceCost)
                                 .FirstOrDefaultAsync();
        }

    }
}
