using System.Collections.Specialized;
using Microsoft.AspNetCore.Http;
using RestSharp;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Sends the outside API calls through one shared RestSharp client. A call never throws for a
/// failed transfer: RestSharp reports it as status 0, which the callers check.
/// </summary>
public class HttpService : IHttpService, ISingletonDependency
{
    private readonly RestClient _client = new();

    public Task<RestResponse> GetAsync(string url, NameValueCollection query = null, Dictionary<string, string> headers = null)
    {
        var request = Build(url, Method.Get, headers);
        foreach (string key in query?.AllKeys ?? [])
            request.AddQueryParameter(key, query[key]);
        return _client.ExecuteAsync(request);
    }

    /// <summary>
    /// The string is sent as it is, as a JSON body.
    /// </summary>
    public Task<RestResponse> PostAsync(string url, string model, Dictionary<string, string> headers = null)
        => _client.ExecuteAsync(WithBody(Build(url, Method.Post, headers), model));

    public Task<RestResponse> PostAsync<T>(string url, T model, Dictionary<string, string> headers = null) where T : class
        => _client.ExecuteAsync(WithBody(Build(url, Method.Post, headers), model));

    public Task<RestResponse> PutAsync(string url, object model, Dictionary<string, string> headers = null)
        => _client.ExecuteAsync(WithBody(Build(url, Method.Put, headers), model));

    public Task<RestResponse> DeleteAsync(string url, Dictionary<string, string> headers = null)
        => _client.ExecuteAsync(Build(url, Method.Delete, headers));

    public Task<RestResponse> PutFormAsync(string url, Dictionary<string, IFormFile> files, Dictionary<string, string> data, Dictionary<string, string> headers = null)
        => _client.ExecuteAsync(WithForm(Build(url, Method.Put, headers), files, data));

    public Task<RestResponse> PostFormAsync(string url, Dictionary<string, IFormFile> files, Dictionary<string, string> data, Dictionary<string, string> headers = null)
        => _client.ExecuteAsync(WithForm(Build(url, Method.Post, headers), files, data));

    private static RestRequest Build(string url, Method method, Dictionary<string, string> headers)
    {
        var request = new RestRequest(url, method);
        foreach (var header in headers ?? [])
            request.AddHeader(header.Key, header.Value);
        return request;
    }

    /// <summary>
    /// A body that is already a string (serialized by the caller) goes as it is; any other object
    /// is serialized to JSON. A null body sends none.
    /// </summary>
    private static RestRequest WithBody(RestRequest request, object model)
    {
        if (model is string json)
            request.AddStringBody(json, ContentType.Json);
        else if (model != null)
            request.AddJsonBody(model);
        return request;
    }

    private static RestRequest WithForm(RestRequest request, Dictionary<string, IFormFile> files, Dictionary<string, string> data)
    {
        request.AlwaysMultipartFormData = true;
        foreach (var (name, file) in files ?? [])
            request.AddFile(name, file.OpenReadStream, file.FileName, file.Headers == null ? null : file.ContentType);
        foreach (var (name, value) in data ?? [])
            request.AddParameter(name, value);
        return request;
    }
}
