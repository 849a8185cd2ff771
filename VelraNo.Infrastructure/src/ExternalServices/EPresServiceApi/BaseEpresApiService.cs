/*
 * Base class for services that call the prescription API, which has a primary and a secondary
 * address. The protected *WithFallback helpers send a request to the primary address first. They
 * retry once on the secondary address when the call throws or IsValidResponse rejects the result.
 * Callers pass the result to CheckResponseStatusCode, which maps transport and HTTP failures to
 * BadRequestException, or to BadRequestWithDataException when the API reports errors with a data
 * payload. GetHeaders supplies a cached Authorization token and the CenterId claim taken from the
 * current caller's JWT.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Exceptions;
using VelraNo.Shared.Common;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System.Collections.Specialized;
using System.Net;
using System.Text;

namespace VelraNo.Infrastructure.ExternalServices.EPresServiceApi;

public abstract class BaseEpresApiService
{
    protected readonly ICacheService CacheService;
    protected readonly IHttpContextAccessor _httpContextAccessor;
    protected readonly IJwtService _jwtService;
    /// <summary>
    /// Primary base URL; each fallback helper appends its endpoint to this address for the first
    /// attempt.
    /// </summary>
    protected readonly string ApiAddress;
    /// <summary>
    /// Secondary base URL, used for the single retry after the primary attempt throws or returns a
    /// response IsValidResponse rejects.
    /// </summary>
    protected readonly string ApiAddress2;

    protected BaseEpresApiService(
        ICacheService cacheService,
        IHttpContextAccessor httpContextAccessor,
        IJwtService jwtService,
        IOptions<AppConfiguration> options)
    {
        CacheService = cacheService;
        _httpContextAccessor = httpContextAccessor;
        _jwtService = jwtService;
        ApiAddress = options.Value.Setting.PrescribeUrl;
        ApiAddress2 = options.Value.Setting.PrescribeUrl2;
    }

    /// <summary>
    /// Builds a multi-line text block from the level, correlation id, message, exception, response
    /// status, content, headers, request URL, method and parameters. It creates wwwroot/logs first
    /// if that folder is absent. Every response access is null-conditional, so a null response only
    /// produces empty fields. Any exception is swallowed, so this step never interrupts
    /// CheckResponseStatusCode.
    /// </summary>
    private void LogInternal(
        string level,
        string message,
        Exception? ex,
        RestResponse response,
        string? correlationId)
    {
        try
        {
            var wwwrootPath = Path.Combine("wwwroot", "logs");
            if (!Directory.Exists(wwwrootPath))
                Directory.CreateDirectory(wwwrootPath);

            var logFilePath = Path.Combine(wwwrootPath, "app-log.txt");

            var log = new StringBuilder();
            log.AppendLine("===============================================");
            log.AppendLine($"Timestamp       : {DateTime.Now:yyyy-MM-dd HH:mm:ss}");
            log.AppendLine($"Level           : {level}");
            log.AppendLine($"CorrelationId   : {correlationId}");
            log.AppendLine($"Message         : {message}");
            log.AppendLine();

            if (ex != null)
            {
                log.AppendLine("--- Exception ---");
                log.AppendLine(ex.ToString());
            }

            log.AppendLine();
            log.AppendLine("--- Response ---");
            log.AppendLine($"StatusCode  : {response?.StatusCode}");
            log.AppendLine($"Content     : {response?.Content}");
            log.AppendLine("Headers:");
            foreach (var header in response?.Headers ?? Array.Empty<HeaderParameter>())
            {
                log.AppendLine($"  {header.Name}: {header.Value}");
            }

            log.AppendLine();
            log.AppendLine("--- Request ---");
            log.AppendLine($"Url         : {response?.ResponseUri}");
            log.AppendLine($"Method      : {response?.Request?.Method}");
            log.AppendLine("Parameters:");
            foreach (var param in response?.Request?.Parameters ?? new RequestParameters())
            {
                log.AppendLine($"  {param.Name}: {param.Value}");
            }

            log.AppendLine("===============================================");
            log.AppendLine();
        }
        catch
        {
            // Ignore errors
        }
    }

    /// <summary>
    /// Checks run in a fixed order: status 0, meaning no HTTP response came back, then 401, 500 and
    /// 404, then empty content. Status 429 returns silently before any parsing. Only after these is
    /// the body parsed as a JSON object; a body that is not a JSON object makes JObject.Parse
    /// throw. If the errors array is missing or empty, the method returns normally.
    /// </summary>
    protected void CheckResponseStatusCode(RestResponse response)
    {
        // A new id is generated on every call, so it only ties together the lines of one log
        // entry.
        string? correlationId = Guid.NewGuid().ToString(); // correlation id
        LogInternal("Info", response.ErrorMessage, null, response, correlationId);

        if ((int)response.StatusCode == 0)
        {
            throw new BadRequestException("سرویس نسخه نویسی در دسترس نمی باشد به پشتیبانی مراجعه کنید");
        }

        if (response.StatusCode == HttpStatusCode.Unauthorized)
        {
            throw new BadRequestException("احراز هویت در سرور نسخه نویسی انجام نشد");
        }

        if (response.StatusCode == HttpStatusCode.InternalServerError)
        {
            throw new BadRequestException("خطایی در سرور نسخه نویسی رخ داده است");
        }

        if (response.StatusCode == HttpStatusCode.NotFound)
        {
            throw new BadRequestException("خدمت مورد نظر در سرویس نسخه نویسی یافت نشد");
        }

        if (string.IsNullOrWhiteSpace(response?.Content))
        {
            throw new BadRequestException("پاسخی از سرور نسخه نویسی دریافت نشد");
        }

        // A 429 with a non-empty body is accepted as is, so the caller goes on to deserialize that
        // content.
        if (response.StatusCode == HttpStatusCode.TooManyRequests)
            return;

        var errorOrigin = JObject.Parse(response.Content);
        var errors = errorOrigin["errors"]?.ToList();
        var data = errorOrigin["data"];
        if (errors?.Any() == true)
        {
            // Each error string is split at its first '$' only, into a client part and a system
            // part. For example "Invalid code$Null at X" gives client "Invalid code" and system
            // "Null at X", while "Invalid code" with no '$' gives that whole text as the client
            // part and an empty system part.
            var clientErrors = errors.Values<string>().Select(msg =>
            {
                var parts = msg?.Split('$', 2) ?? [];
                return new FullErrorModel
                {
                    SystemError = parts.Length > 1 ? parts[1] : string.Empty,
                    ClientError = parts.Length > 1 ? parts[0] : msg
                };
            }).ToList();

            // Only the system parts go to the console; the client parts are what reach the thrown
            // exception.
            Console.WriteLine("Epres API System Errors ---->" + JsonConvert.SerializeObject(
                clientErrors.Select(x => x.SystemError).ToList(),
                new JsonSerializerSettings() { Formatting = Formatting.Indented }));

            // When the envelope also carries a data token, it travels with the comma-joined client
            // messages so callers can read it from the exception.
            if (data != null!)
            {
                throw new BadRequestWithDataException(new BadRequestWithDataExceptionModel(string.Join(',',clientErrors.Select(x => x.ClientError)), data));
            }

            throw new BadRequestException(string.Join(',', clientErrors.Select(x => x.ClientError)));
        }
    }

    /// <summary>
    /// Pairs the text before the first '$' of an API error (client) with the text after it
    /// (system).
    /// </summary>
    public class FullErrorModel
    {
        public string? ClientError { get; set; }
        public string? SystemError { get; set; }
    }

    protected Dictionary<string, string> GetHeaders()
    {
        // The token is cached under "EPresApiToken" for 180 units of the cache service. On a miss
        // it is rebuilt by Base64-encoding a fixed UTF-8 string, so every caller gets the same
        // Authorization value.
        if (!CacheService.TryGetValue("EPresApiToken", out string token))
        {
            const string value = "<EPRES_API_SECRET>";
            var bytes = Encoding.UTF8.GetBytes(value);

            token = Convert.ToBase64String(bytes);
            CacheService.Set("EPresApiToken", token, 180);
        }

        return new Dictionary<string, string>
        {
            { "Authorization", token },
            { "CenterId", GetCenterId() }
        };
    }

    /// <summary>
    /// Takes the first Authorization header of the current request, removes "bearer" in any letter
    /// case, trims it, and reads the CenterId claim. Any exception, such as no HttpContext or no
    /// header, yields an empty string instead.
    /// </summary>
    protected string? GetCenterId()
    {
        try
        {
            var token = _httpContextAccessor.HttpContext.Request.Headers.Authorization.FirstOrDefault()!
                .Replace("bearer", "", StringComparison.InvariantCultureIgnoreCase).Trim();
            return _jwtService.GetClaim(token, "CenterId");
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    // Helper methods for fallback mechanism
    protected async Task<RestResponse> PostWithFallback(
        IHttpService httpService,
        string endpoint,
        object body,
        Dictionary<string, string> headers)
    {
        // Anything the primary call throws is discarded, and so is a response IsValidResponse
        // rejects; the secondary call then runs once with the same body and headers. Exceptions
        // from the secondary call propagate, and its response is returned whatever its status. For
        // example, a primary 503 triggers the retry, while a primary 500 or 404 is returned
        // directly for CheckResponseStatusCode to map.
        try
        {
            var response = await httpService.PostAsync(ApiAddress + endpoint, body, headers);
            if (IsValidResponse(response)) return response;
        }
        catch { }

        return await httpService.PostAsync(ApiAddress2 + endpoint, body, headers);
    }

    protected async Task<RestResponse> GetWithFallback(
        IHttpService httpService,
        string endpoint,
        NameValueCollection? query,
        Dictionary<string, string> headers)
    {
        // Same primary-then-secondary pattern as PostWithFallback for GET, with the same query
        // collection sent on both attempts.
        try
        {
            var response = await httpService.GetAsync(ApiAddress + endpoint, query, headers);
            if (IsValidResponse(response)) return response;
        }
        catch { }

        return await httpService.GetAsync(ApiAddress2 + endpoint, query, headers);
    }

    protected async Task<RestResponse> PutWithFallback(
        IHttpService httpService,
        string endpoint,
        object body,
        Dictionary<string, string> headers)
    {
        // Same fallback pattern for PUT with a JSON body.
        try
        {
            var response = await httpService.PutAsync(ApiAddress + endpoint, body, headers);
            if (IsValidResponse(response)) return response;
        }
        catch { }

        return await httpService.PutAsync(ApiAddress2 + endpoint, body, headers);
    }

    protected async Task<RestResponse> DeleteWithFallback(
        IHttpService httpService,
        string endpoint,
        Dictionary<string, string> headers)
    {
        // Same fallback pattern for DELETE, which sends no body.
        try
        {
            var response = await httpService.DeleteAsync(ApiAddress + endpoint, headers);
            if (IsValidResponse(response)) return response;
        }
        catch { }

        return await httpService.DeleteAsync(ApiAddress2 + endpoint, headers);
    }

    protected async Task<RestResponse> PostFormWithFallback(
        IHttpService httpService,
        string endpoint,
        Dictionary<string, IFormFile>? files,
        Dictionary<string, string>? data,
        Dictionary<string, string> headers)
    {
        // Same fallback pattern for multipart POST; the same file and field dictionaries are
        // passed to both attempts.
        try
        {
            var response = await httpService.PostFormAsync(ApiAddress + endpoint, files, data, headers);
            if (IsValidResponse(response)) return response;
        }
        catch { }

        return await httpService.PostFormAsync(ApiAddress2 + endpoint, files, data, headers);
    }

    protected async Task<RestResponse> PutFormWithFallback(
        IHttpService httpService,
        string endpoint,
        Dictionary<string, IFormFile>? files,
        Dictionary<string, string>? data,
        Dictionary<string, string> headers)
    {
        // Same fallback pattern for multipart PUT.
        try
        {
            var response = await httpService.PutFormAsync(ApiAddress + endpoint, files, data, headers);
            if (IsValidResponse(response)) return response;
        }
        catch { }

        return await httpService.PutFormAsync(ApiAddress2 + endpoint, files, data, headers);
    }

    /// <summary>
    /// Returns false for a null response, status 0, 502 and 503, which are the cases that trigger
    /// the secondary address. Every other status, including 4xx and 500, counts as valid here.
    /// </summary>
    private bool IsValidResponse(RestResponse response)
    {
        if (response == null) return false;

        // Treat certain statuses as failures to trigger fallback if needed
        return (int)response.StatusCode != 0 &&
               response.StatusCode != HttpStatusCode.BadGateway &&
               response.StatusCode != HttpStatusCode.ServiceUnavailable;
    }
}
