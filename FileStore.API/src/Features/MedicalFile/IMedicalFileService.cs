/*
 * Declares the medical-file operations the endpoints call. Request and response types are nested
 * in the endpoint classes, so the service depends on those types.
 */
using FileStore.API.Features.MedicalFile.Endpoints;
using FileStore.API.Shared.Models;

namespace FileStore.API.Features.MedicalFile;

public interface IMedicalFileService
{
    Task<List<int>> CreateAsync(CreateMedicalFile.Request request, CancellationToken cancellationToken = default);

    Task UpdateAsync(UpdateMedicalFile.Request request, CancellationToken cancellationToken = default);

    Task DeleteAsync(int id, CancellationToken cancellationToken = default);

    Task<PagedList<GetMedicalFile.Response>> GetAsync(GetMedicalFile.Request request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// The GET-by-id endpoint treats a null result from this method as not found.
    /// </summary>
    Task<GetMedicalFileById.Response> GetByIdAsync(int id, CancellationToken cancellationToken = default);
}
