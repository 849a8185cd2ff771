namespace FileStore.API.Shared.Common;

/// <summary>
/// The envelope of every answer: StatusCode, and Errors when the request failed.
/// </summary>
public class BaseApiResponse
{
    public string? Message { get; set; }
    public string[]? Errors { get; set; }
    public int StatusCode { get; set; }
}

/// <summary>
/// Adds the answer's Data.
/// </summary>
public class BaseApiResponse<TResponse> : BaseApiResponse
{
    public TResponse? Data { get; set; }
}
