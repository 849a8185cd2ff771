namespace FileStore.API.Shared.Common;

/// <summary>
/// Answers of the endpoints, wrapped in BaseApiResponse: Ok carries Data, BadRequest carries the
/// message in Errors.
/// </summary>
public abstract class BaseEndpoint
{
    protected static IResult Ok<TResponse>(TResponse data) =>
        Results.Ok(new BaseApiResponse<TResponse> { Data = data, StatusCode = StatusCodes.Status200OK });

    protected static IResult BadRequest(string message) =>
        Results.BadRequest(new BaseApiResponse { Errors = [message], StatusCode = StatusCodes.Status400BadRequest });
}
