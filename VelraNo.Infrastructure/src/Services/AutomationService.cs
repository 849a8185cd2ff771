/*
 * Logs a user into an external office-automation server and returns that server's token.
 * LoginAsync builds a JSON POST of username and password to the configured base URL plus
 * /account/login. ExecuteAsync sends the request and turns the HTTP status into either a
 * deserialized result or a BadRequestException.
 */
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.DTOs.Responses.Automation;
using VelraNo.Application.Exceptions;
using RestSharp;
using VelraNo.Application.Helpers;
using VelraNo.Shared.Common;

namespace VelraNo.Infrastructure.Services;

public class AutomationService : IAutomationService, IScopedDependency
{
    private readonly AppConfiguration _configuration;
    

    public AutomationService(IOptions<AppConfiguration> options)
    {
        _configuration = options.Value;
    }
    public async Task<string> LoginAsync(LoginDto loginDto)
    {
        Ensure.ArgumentNotNull(loginDto, nameof(loginDto));

        var baseUrl = _configuration.Setting.AutomationBaseUrl;
        // A missing or empty base URL fails before any request is sent.
        if (string.IsNullOrEmpty(baseUrl))
            throw new BadRequestException("تنظیمات اتوماسیون اداری در سرور انجام نشده است");
        
        var request= new RestRequest(baseUrl+ "/account/login", Method.Post);
        request.AddJsonBody(new
        {
            username = loginDto.Username,
            password = loginDto.Password
        });
        var automationLoginResponse = await ExecuteAsync<GetAutomationTokenResponse>(request);

        return automationLoginResponse.Token;
    }

    private async Task<TResponse> ExecuteAsync<TResponse>(RestRequest request)
    {
        var client = new RestClient();
        var response = await client.ExecuteAsync(request);
        // StatusCode 0 means RestSharp received no HTTP response at all, and 401 and 403 are both
        // reported as wrong credentials. Only 200 is deserialized, so any other status, including
        // other 2xx codes, throws with the raw response body as its message.
        switch (response.StatusCode)
        {
            case 0:
                throw new BadRequestException("خطا در برقراری ارتباط با سرور اتوماسیون اداری");
            case System.Net.HttpStatusCode.Unauthorized or System.Net.HttpStatusCode.Forbidden:
                throw new BadRequestException("نام کاربری یا کلمه عبور صحیح نمی باشد");
            case System.Net.HttpStatusCode.OK:
                return JsonConvert.DeserializeObject<TResponse>(response.Content);
            default:
                throw new BadRequestException(response.Content);
        }

    }
}
