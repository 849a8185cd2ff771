/*
 * Lists the stored service detail and insurance pairs for the given doctors within one center.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Models;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Persistence.Repository;

public class DoctorNotAllowedCenterServiceRepository(ApplicationDbContext context) : IDoctorNotAllowedCenterServiceRepository
{

    /// <summary>
    /// Rows are not deduplicated, so two doctors with the same pair yield two models; an empty
    /// array yields an empty list.
    /// </summary>
    public async Task<List<NotAllowedServiceModel>> GetByDoctorIds(int[] doctorIds, BaseCenterDto centerInfo)
    => await context.DoctorNotAllowedCenterServices
            .AsNoTracking()
            .FilterCenter(centerInfo)
            .Where(x => doctorIds.Contains(x.DoctorId))
            .Select(x => new NotAllowedServiceModel(x.ServiceDetailId, x.InsuranceId))
            .ToListAsync();
}
