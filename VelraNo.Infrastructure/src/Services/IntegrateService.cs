/*
 * Sends employee data to an external automation service over HTTP with RestSharp. The base URL,
 * app id and secret are read once from AppConfiguration when the service is constructed. The
 * public method builds the request and hands it to ExecuteAsync, which adds the credential
 * headers, sends the request and turns each non-OK status into a BadRequestException.
 */
using Microsoft.Extensions.Options;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Integration;
using VelraNo.Application.Exceptions;
using VelraNo.Shared.Common;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Net;

namespace VelraNo.Infrastructure.Services
{
    public class IntegrateService : IIntegrateService, IScopedDependency
    {
        private readonly string _baseUrl;
        private readonly string _appId;
        private readonly string _secretId;
        public IntegrateService(IOptions<AppConfiguration> options)
        {
            var appConfig = options.Value;
            _baseUrl = appConfig.Setting.AutomationBaseUrl;
            _appId = appConfig.Setting.AutomationAppId;
            _secretId = appConfig.Setting.AutomationSecretId;
        }

        public async Task<AddEmployeeResponse> AddAutomationEmployeeAsync(AddIntegrationEmployeeDto addEmDTO)
        {
            // If any of the three settings is null or empty, no call is made and the caller
            // receives null instead of a response.
            if (string.IsNullOrEmpty(_appId) || string.IsNullOrEmpty(_secretId) || string.IsNullOrEmpty(_baseUrl))
            {
                return null;
            }
            var request = new RestRequest($"/Integrate/AddEmployee", Method.Post);
            request.AddJsonBody(addEmDTO);
            return await ExecuteAsync<AddEmployeeResponse>(request);
        }
        private async Task<TResponse> ExecuteAsync<TResponse>(RestRequest request)
        {
            request.AddHeader("AppId", _appId);
            request.AddHeader("Secret", _secretId);
            var client = new RestClient(_baseUrl);
            var response = await client.ExecuteAsync(request);
            switch (response.StatusCode)
            {
                // RestSharp reports status 0 when no HTTP response arrived, for example when the
                // server cannot be reached.
                case 0:
                    throw new BadRequestException("خطا در برقراری ارتباط با سرور اتوماسیون اداری");
                case HttpStatusCode.BadRequest:
                case HttpStatusCode.NotFound:
                    var errorMessage = string.Empty;
                    // The error body is first read with Response as a single string; if that
                    // deserialization throws, the body is read again with Response as a list. The
                    // parts are appended with no separator between them, so Response "X" with
                    // Errors ["a","b"] gives "Xa b".
                    try
                    {
                        var error = JsonConvert.DeserializeObject<AutomationErrorResponse>(response.Content);
                        if (error.Response != null) errorMessage += error.Response;
                        if (error.Errors != null) errorMessage += string.Join(' ', error.Errors);

                    }
                    catch
                    {
                        var error = JsonConvert.DeserializeObject<AutomationErrorListResponse>(response.Content);
                        if (error.Response != null) errorMessage += string.Join(' ', error.Response);
                        if (error.Errors != null) errorMessage += string.Join(' ', error.Errors);

                    }
                    throw new BadRequestException(errorMessage);
                case HttpStatusCode.OK:
                    return JsonConvert.DeserializeObject<TResponse>(response.Content);
                // Any other status, such as 500, throws with the raw response body as the message.
                default: throw new BadRequestException(response.Content);
            }
        }

    }
}
