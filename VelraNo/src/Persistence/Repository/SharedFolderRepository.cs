using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Models;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Persistence.Repository;

public class SharedFolderRepository(ApplicationDbContext context) : ISharedFolderRepository
{
    /// <summary>
    /// True only if the shared folder belongs to the current center.
    /// </summary>
    public async Task<bool> IsExist(int sharedFolderId, BaseCenterDto centerInfo)
    {
        return await context.SharedFolders
            .FilterCenter(centerInfo)
            .AnyAsync(x => x.Id == sharedFolderId);
    }

    /// <summary>
    /// Returns at most five shared folders of the center whose name contains the query (all of
    /// them when the query is empty), ordered by Id, tagged 's'. Shared folders have no custom id.
    /// </summary>
    public async Task<List<GetReceptionProviderModel>> GetSharedFoldersAsync(string query, BaseCenterDto centerInfo)
    {
        var sharedFolders = context.SharedFolders.AsNoTracking().FilterCenter(centerInfo);

        if (!string.IsNullOrWhiteSpace(query))
            sharedFolders = sharedFolders.Where(x => x.Name.Contains(query));

        return await sharedFolders
            .OrderBy(x => x.Id)
            .Select(x => new GetReceptionProviderModel(x.Id, null, x.Name, 's'))
            .Take(5)
            .ToListAsync();
    }
}
