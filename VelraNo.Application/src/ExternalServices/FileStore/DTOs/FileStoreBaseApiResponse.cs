/*
 * Envelope for file store replies: a message, an error list and a status code, with the generic
 * subclass adding a typed Data payload.
 */
namespace VelraNo.Application.ExternalServices.FileStore.DTOs;

public class FileStoreBaseApiResponse
{
    public string? Message { get; set; }
    public string[]? Errors { get; set; }
    public int StatusCode { get; set; }
}

public class FileStoreBaseApiResponse<TResponse> : FileStoreBaseApiResponse
{
    public TResponse? Data { get; set; }
}
