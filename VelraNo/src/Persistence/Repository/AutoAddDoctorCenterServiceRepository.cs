/*
 * Lists the service detail ids set to be added automatically for the given doctors, reached
 * through each row's DoctorCenterService link.
 */
using VelraNo.Domain.Repository;
using Microsoft.EntityFrameworkCore;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Repository;

public class AutoAddDoctorCenterServiceRepository(ApplicationDbContext context) : IAutoAddDoctorCenterServiceRepository
{
    /// <summary>
    /// There is no Distinct and no center filter: doctors 1 and 2 both auto-adding detail 5 yield
    /// [5, 5].
    /// </summary>
    public async Task<List<int>> GetServiceDetailsIdByDoctorId(int[] doctorIds)
    {
        return await context.AutoAddDoctorCenterServices.AsNoTracking()
            .Where(x => doctorIds.Contains(x.DoctorId))
            .Select(x => x.DoctorCenterService.ServiceDetailId)
            .ToListAsync();
    }
}
