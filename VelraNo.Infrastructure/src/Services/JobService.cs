using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Checks the job ids that patient forms send.
/// </summary>
public class JobService(ApplicationDbContext context) : IJobService, IScopedDependency
{
    public Task<bool> IsExist(int jobId)
        => context.Jobs.AsNoTracking().AnyAsync(x => x.Id == jobId);
}
