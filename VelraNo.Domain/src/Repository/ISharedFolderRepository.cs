/*
 * Checks shared folder existence and searches shared folders by a query string, returning them as
 * reception provider models.
 */
using VelraNo.Domain.Models;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Domain.Repository;

public interface ISharedFolderRepository
{
    Task<bool> IsExist(int sharedFolderId , BaseCenterDto centerInfo);
    Task<List<GetReceptionProviderModel>> GetSharedFoldersAsync(string query, BaseCenterDto centerInfo);
}
