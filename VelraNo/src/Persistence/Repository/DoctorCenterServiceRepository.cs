/*
 * Queries center-filtered links between doctors and service details, returning either one row or
 * the service detail ids of several doctors.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Persistence.Repository;

public class DoctorCenterServiceRepository(ApplicationDbContext context) : IDoctorCenterServiceRepository
{
    /// <summary>
    /// Returns null when the doctor has no row for that service detail in this center.
    /// </summary>
    public async Task<DoctorCenterService?> GetByDoctorAndServiceDetail(int doctorId, int serviceDetailId, BaseCenterDto centerInfo)
        => await context.DoctorCenterServices
            .AsNoTracking()
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.DoctorId == doctorId && x.ServiceDetailId == serviceDetailId);

    /// <summary>
    /// Distinct removes ids shared by several doctors; an empty array yields an empty list.
    /// </summary>
    public async Task<List<int>> GetByDoctorIds(int[] doctorIds, BaseCenterDto centerInfo)
        => await context.DoctorCenterServices
            .FilterCenter(centerInfo)
            .Where(x => doctorIds.Contains(x.DoctorId))
            .Select(x => x.ServiceDetailId)
            .Distinct()
            .ToListAsync();
}
