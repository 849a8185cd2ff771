/*
 * Wraps three profile endpoints under api/CAS behind async methods that share one sequence: get
 * headers from the base class, POST through the shared HTTP service to a URI from EsbUriBuilder,
 * pass the response to CheckResponseStatusCode, then deserialize its content into the matching
 * model.
 */
using System.Security.Cryptography;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.ExternalServices.EvraFen;
using VelraNo.Application.ExternalServices.EvraFen.DTOs;
using VelraNo.Shared.Common;

namespace VelraNo.Infrastructure.ExternalServices.EvraFen;

public class EvraFenApiService : BaseEvraFenApi, IEvraFenApiService, ISingletonDependency
{
    public EvraFenApiService(IOptions<AppConfiguration> options, IHttpService httpService) :
        base(httpService, options)
    {
    }

    public async Task<GetProfileByUsernameModel.Response> GetProfileByUsernameAsync(
        GetProfileByUsernameModel.Request request)
    {
        // Headers are awaited fresh on every call rather than stored on the instance.
        var headers = await GetHeaders();
        var response = await HttpService.PostAsync(EsbUriBuilder("api/CAS/GetProfileByUsername"), request, headers);

        // The check runs before deserialization, so the content is parsed only if this call
        // returns normally.
        CheckResponseStatusCode(response);

        var result = Deserialize<GetProfileByUsernameModel.Response>(response.Content);

        return result;
    }
    public async Task<GetProfileByNationalCodeModel.Response> GetProfileByNationalCodeAsync(
        GetProfileByNationalCodeModel.Request request)
    {
        var headers = await GetHeaders();
        var response = await HttpService.PostAsync(EsbUriBuilder("api/CAS/GetProfileByNationalCode"), request, headers);

        CheckResponseStatusCode(response);

        var result = Deserialize<GetProfileByNationalCodeModel.Response>(response.Content);

        return result;
    }
    public async Task<List<GetListOfUsersModel.Response>> GetListOfUsersAsync()
    {
        var headers = await GetHeaders();
        // This endpoint takes no parameters, so null is posted as the body.
        var response = await HttpService.PostAsync(EsbUriBuilder("api/CAS/GetListOfUsers"), null, headers);

        CheckResponseStatusCode(response);

        // The content is read as a list, one element per user.
        var result = Deserialize<List<GetListOfUsersModel.Response>>(response.Content);

        return result;
    }

}
