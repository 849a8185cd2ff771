/*
 * Declares asynchronous create, update, delete, paged query and single-item lookup operations for
 * medical files, addressed by int identifiers.
 */
using VelraNo.Application.ExternalServices.FileStore.DTOs;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.ExternalServices.FileStore;

public interface IFileStoreApiService
{
    /// <summary>
    /// The optional authToken defaults to null, and one call can return several int identifiers.
    /// </summary>
    Task<IReadOnlyList<int>> CreateAsync(FileStoreCreateMedicalFileModel.Request request, string authToken = null);
    Task UpdateAsync(FileStoreUpdateMedicalFileModel.Request request);
    Task DeleteAsync(int id);
    Task<PagedList<FileStoreGetMedicalFilesModel.Response>> GetAsync(FileStoreGetMedicalFilesModel.Request request);
    Task<FileStoreGetFileByIdModel.Response> GetByIdAsync(int id);
}
