/*
 * Builds an untracked, center-filtered query of custom ids for the given patients.
 */
using VelraNo.Domain.Entities.CustomId;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using Microsoft.EntityFrameworkCore;

namespace VelraNo.Persistence.Repository
{
    public class CustomPatientIdRepository(ApplicationDbContext context) : ICustomPatientIdRepository
    {
        /// <summary>
        /// Execution is deferred to the caller, so the context must outlive enumeration; an empty
        /// list yields no rows.
        /// </summary>
        public IQueryable<CustomPatientId> GetAllByPatientId(List<int> patientIds, BaseCenterDto centerInfo)
        => context.CustomPatientIds
            .AsNoTracking()
            .FilterCenter(centerInfo)
            .Where(x => patientIds.Contains(x.PatientId));
    }
}
