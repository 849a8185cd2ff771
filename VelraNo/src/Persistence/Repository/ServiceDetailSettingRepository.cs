using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Persistence.Repository;

public class ServiceDetailSettingRepository(ApplicationDbContext context) : IServiceDetailSettingRepository
{
    /// <summary>
    /// Maps each service detail id of the center's settings to its score. Service details with no
    /// stored setting are absent from the result.
    /// </summary>
    public async Task<Dictionary<int, decimal>> GetByCenter(BaseCenterDto centerInfo)
    {
        return await context.ServiceDetailSettings.AsNoTracking()
            .FilterCenter(centerInfo)
            .ToDictionaryAsync(x => x.ServiceDetailId, x => x.Score);
    }
}
