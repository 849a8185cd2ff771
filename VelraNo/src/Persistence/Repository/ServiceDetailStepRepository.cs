using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Persistence.Repository;

public class ServiceDetailStepRepository(ApplicationDbContext context) : IServiceDetailStepRepository
{
    /// <summary>
    /// The id is the service detail's; counts its steps in the current center.
    /// </summary>
    public async Task<int> GetCount(int id, BaseCenterDto centerInfo)
    {
        return await context.ServiceDetailSteps
            .FilterCenter(centerInfo)
            .CountAsync(x => x.ServiceDetailId == id);
    }

    /// <summary>
    /// The id is the step's; true only if the step belongs to the current center.
    /// </summary>
    public async Task<bool> IsExist(int id, BaseCenterDto centerInfo)
    {
        return await context.ServiceDetailSteps
            .FilterCenter(centerInfo)
            .AnyAsync(x => x.Id == id);
    }
}
