/*
 * Response shape for fetching a single stored file, whose content is returned as a string.
 */
namespace VelraNo.Application.ExternalServices.FileStore.DTOs;
public record FileStoreGetFileByIdModel
{
    public record Response(string File);
}
