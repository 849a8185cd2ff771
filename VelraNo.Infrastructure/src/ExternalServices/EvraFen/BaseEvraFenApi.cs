/*
 * Provides shared plumbing for clients of the EvraFen ESB. The constructor copies the ESB base URL
 * and login credentials and the SMS credentials out of AppConfiguration once. GetHeaders gets a
 * fresh token by posting the credentials to the ESB login endpoint and wraps it in a Bearer
 * Authorization header. EsbUriBuilder joins relative paths onto the same base URL.
 * CheckResponseStatusCode and the Newtonsoft helpers cover checking and converting RestResponse
 * bodies from the shared HttpService.
 */
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using RestSharp;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Exceptions;
using static VelraNo.Application.ExternalServices.EvraFen.DTOs.GetEsbTokenModel;
using VelraNo.Shared.Common;
using System.Text.Json.Nodes;

namespace VelraNo.Infrastructure.ExternalServices.EvraFen;

public abstract class BaseEvraFenApi
{
    /// <summary>
    /// These ESB settings are private and used only by GetTokenAsync and EsbUriBuilder, so
    /// subclasses reach the ESB through those members rather than through the raw settings.
    /// </summary>
    private readonly string _esbBaseUrl;
    private readonly string _esbUsername;
    private readonly string _esbPassword;
    protected readonly string SmsUsername;
    protected readonly string SmsPassword;
    protected readonly IHttpService HttpService;

    protected BaseEvraFenApi(IHttpService httpService, IOptions<AppConfiguration> options)
    {
        _esbBaseUrl = options.Value.EvraFen.EsbBaseUrl;
        _esbUsername = options.Value.EvraFen.EsbUsername;
        _esbPassword = options.Value.EvraFen.EsbPassword;
        SmsUsername = options.Value.EvraFen.SmsUsername;
        SmsPassword = options.Value.EvraFen.SmsPassword;

        HttpService = httpService;
    }

    /// <summary>
    /// Every call runs a full token login round trip, and the returned dictionary holds only the
    /// Authorization entry.
    /// </summary>
    protected async Task<Dictionary<string, string>> GetHeaders()
    {
        var tokenResult = await GetTokenAsync();
        return new Dictionary<string, string>
        {
            {"Authorization", $"Bearer " + tokenResult}
        };
    }

    private async Task<string> GetTokenAsync()
    {
        var apiResult = await HttpService.PostAsync(_esbBaseUrl + "/API/AM/Public/v1/Token/Login",
            new Request(_esbUsername, _esbPassword, "simple"));

        // RestSharp reports status 0 when no HTTP response arrived, so this check comes first and
        // a connection failure gets its own message instead of the empty-content one.
        if (apiResult.StatusCode == 0)
        {
            throw new BadRequestException("ارتباط با سرور احراز هویت بر قرار نشد");
        }

        // This runs before IsSuccessful, so a failed status with no body reports missing data
        // rather than the error message that appends the body.
        if (string.IsNullOrEmpty(apiResult.Content))
        {
            throw new BadRequestException("اطلاعات احراز هویت دریافت نشد");
        }

        if (!apiResult.IsSuccessful)
        {
            throw new BadRequestException("احراز هویت با خطا مواجه شد " + apiResult.Content);
        }

        // The body is parsed as a JSON object, and the token is read as a string from its
        // top-level Token property.
        var result = JsonNode.Parse(apiResult.Content);
        return result["Token"].GetValue<string>();
    }

    /// <summary>
    /// Checks run in order: no response, 401, 500, 404, then an empty or whitespace body. Any other
    /// status with a non-blank body returns without throwing.
    /// </summary>
    protected void CheckResponseStatusCode(RestResponse response)
    {
        if (response.StatusCode == 0)
        {
            throw new BadRequestException("سرویس شهرداری در دسترس نمی باشد به پشتیبانی مراجعه کنید");
        }

        if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
        {
            throw new BadRequestException("احراز هویت در سرور شهرداری انجام نشد");
        }

        if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
        {
            throw new BadRequestException("خطایی در سرور شهرداری رخ داده است");
        }

        if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
        {
            throw new BadRequestException("اطلاعات مورد نظر در سرویس شهرداری یافت نشد");
        }

        if (string.IsNullOrWhiteSpace(response?.Content))
        {
            throw new BadRequestException("پاسخی از سرور شهرداری دریافت نشد");
        }
    }

    /// <summary>
    /// Joins with exactly one slash, so base X and url API/v1 give X/API/v1.
    /// </summary>
    protected string EsbUriBuilder(string url)
    {
        return _esbBaseUrl + "/" + url;
    }

    protected T? Deserialize<T>(string json)
    {
        return JsonConvert.DeserializeObject<T>(json);
    }

    protected string Serialize(object model)
    {
        return JsonConvert.SerializeObject(model);
    }
}
