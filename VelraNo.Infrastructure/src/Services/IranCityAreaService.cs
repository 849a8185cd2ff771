using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Checks the city area ids that patient forms send.
/// </summary>
public class IranCityAreaService(ApplicationDbContext context) : IIranCityAreaService, IScopedDependency
{
    public Task<bool> IsExistAsync(int areaId)
        => context.IranCityAreas.AsNoTracking().AnyAsync(x => x.Id == areaId);
}
