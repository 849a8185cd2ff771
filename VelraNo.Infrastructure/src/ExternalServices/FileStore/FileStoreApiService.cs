/*
 * Client for the medical file store API: it creates, updates, deletes, lists and fetches medical
 * files. Each call builds its URL with UriBuilder and sends the Authorization header from
 * GetDefaultHeaders through the shared IHttpService. Each call then passes the response to
 * CheckResponseStatusCode before reading the Data member of the JSON envelope. Errors from the
 * store surface as BadRequestException with the store's messages joined by commas.
 */
using System.Collections.Specialized;
using System.Net;
using VelraNo.Application.ExternalServices.FileStore;
using VelraNo.Application.ExternalServices.FileStore.DTOs;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Exceptions;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.Common;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using FileStoreCreateMedicalFileModelRequest = VelraNo.Application.ExternalServices.FileStore.DTOs.FileStoreCreateMedicalFileModel.Request;
using FileStoreGetFileByIdModelResponse = VelraNo.Application.ExternalServices.FileStore.DTOs.FileStoreGetFileByIdModel.Response;
using FileStoreGetMedicalFilesModelRequest = VelraNo.Application.ExternalServices.FileStore.DTOs.FileStoreGetMedicalFilesModel.Request;
using FileStoreGetMedicalFilesModelResponse = VelraNo.Application.ExternalServices.FileStore.DTOs.FileStoreGetMedicalFilesModel.Response;
using FileStoreUpdateMedicalFileModelRequest = VelraNo.Application.ExternalServices.FileStore.DTOs.FileStoreUpdateMedicalFileModel.Request;

namespace VelraNo.Infrastructure.ExternalServices.FileStore;

public class FileStoreApiService : IFileStoreApiService, ISingletonDependency
{
    private IHttpService _http;
    private IHttpContextAccessor _contextAccessor;
    private readonly string _baseUrl;

    public FileStoreApiService(IHttpService http, IHttpContextAccessor contextAccessor, IOptions<AppConfiguration> options)
    {
        _http = http;
        _contextAccessor = contextAccessor;
        // A missing FileStoreBaseUrl throws as soon as the service is constructed, not on the
        // first call.
        _baseUrl = options.Value.Setting.FileStoreBaseUrl ??
                   throw new BadRequestException("آدرس سرویس تصاویر تنظیم نشده است");
    }

    public async Task<IReadOnlyList<int>> CreateAsync(FileStoreCreateMedicalFileModelRequest request, string? authToken = null)
    {
        ArgumentNullException.ThrowIfNull(request);
        Dictionary<string, IFormFile> files = new();
        // Each file gets an indexed form field name. For example, two files are sent as
        // Files[0].Data and Files[1].Data, in list order.
        for (int i = 0; i < request.Files.Count; i++)
        {
            files.Add($"Files[{i}].Data", request.Files[i].Data);
        }

        RestResponse response = await _http.PostFormAsync(UriBuilder("MedicalFile"), files, null, GetDefaultHeaders(authToken));
        CheckResponseStatusCode(response);
        FileStoreBaseApiResponse<List<int>> result =
            JsonConvert.DeserializeObject<FileStoreBaseApiResponse<List<int>>>(response.Content!)!;
        // The returned ids come from the envelope's Data list.
        return result.Data;
    }

    public async Task UpdateAsync(FileStoreUpdateMedicalFileModelRequest request)
    {
        ArgumentNullException.ThrowIfNull(request);
        // The id is sent both in the route and as an "Id" form field, alongside the single file
        // under "File".
        Dictionary<string, string> data = new() { { "Id", request.Id.ToString() } };
        Dictionary<string, IFormFile> files = new() { { "File", request.File } };
        RestResponse response =
            await _http.PutFormAsync(UriBuilder($"MedicalFile/{request.Id}"), files, data, GetDefaultHeaders());
        CheckResponseStatusCode(response);
    }

    public async Task DeleteAsync(int id)
    {
        RestResponse response = await _http.DeleteAsync(UriBuilder($"MedicalFile/{id}"), GetDefaultHeaders());
        CheckResponseStatusCode(response);
    }

    public async Task<PagedList<FileStoreGetMedicalFilesModelResponse>> GetAsync(
        FileStoreGetMedicalFilesModelRequest request)
    {
        // Page and PageSize are always sent.
        NameValueCollection qs = new()
        {
            { "Page", request.Page.ToString() },
            { "PageSize", request.PageSize.ToString() }
        };
        // Ids are sent as one comma-joined value, for example [3, 7] becomes Id=3,7. The parameter
        // is omitted when Ids is null or empty.
        if (request.Ids?.Any() == true)
            qs.Add("Id", string.Join(',', request.Ids));
        RestResponse response =
            await _http.GetAsync(UriBuilder("MedicalFile"), qs, GetDefaultHeaders(request.Token));

        CheckResponseStatusCode(response);
        return JsonConvert
            .DeserializeObject<FileStoreBaseApiResponse<PagedList<FileStoreGetMedicalFilesModelResponse>>>(
                response.Content!)!
            .Data;
    }

    public async Task<FileStoreGetFileByIdModelResponse> GetByIdAsync(int id)
    {
        RestResponse response = await _http.GetAsync(UriBuilder($"MedicalFile/{id}"), null, GetDefaultHeaders());
        CheckResponseStatusCode(response);
        FileStoreBaseApiResponse<FileStoreGetFileByIdModelResponse> result =
            JsonConvert.DeserializeObject<FileStoreBaseApiResponse<FileStoreGetFileByIdModelResponse>>(
                response.Content!)!;
        return result.Data;
    }

    private Dictionary<string, string> GetDefaultHeaders(string? authToken = null)
    {
        // An explicit token is prefixed with "bearer ". Otherwise the incoming request's first
        // Authorization header is forwarded unchanged, scheme included. If that header is absent,
        // InvalidOperationException is thrown before any request is sent.
        var authHeader = !string.IsNullOrWhiteSpace(authToken)
            ? "bearer " + authToken
            : _contextAccessor.HttpContext!.Request.Headers.Authorization.FirstOrDefault()
              ?? throw new InvalidOperationException("Auth Header is null");

        return new Dictionary<string, string> { { "Authorization", authHeader! } };
    }

    /// <summary>
    /// Same order as the prescription service check (status 0, 401, 500, 404), plus 405, then empty
    /// content. There is no 429 passthrough and no '$' splitting: every string in the errors array
    /// goes into the message as is. A response without an errors array, or with an empty one,
    /// passes.
    /// </summary>
    private void CheckResponseStatusCode(RestResponse response)
    {
        if ((int)response.StatusCode == 0)
        {
            throw new BadRequestException("سرویس تصاویر در دسترس نمی باشد به پشتیبانی مراجعه کنید");
        }

        if (response.StatusCode == HttpStatusCode.Unauthorized)
        {
            throw new BadRequestException("احراز هویت در سرور تصاویر انجام نشد");
        }

        if (response.StatusCode == HttpStatusCode.InternalServerError)
        {
            throw new BadRequestException("خطایی در سرور تصاویر رخ داده است");
        }

        if (response.StatusCode == HttpStatusCode.NotFound)
        {
            throw new BadRequestException("خدمت مورد نظر در سرویس تصاویر یافت نشد");
        }

        if (response.StatusCode == HttpStatusCode.MethodNotAllowed)
        {
            throw new BadRequestException("MethodNotAllowed");
        }

        if (string.IsNullOrWhiteSpace(response?.Content))
        {
            throw new BadRequestException("پاسخی از سرور تصاویر دریافت نشد");
        }

        List<JToken>? errors = JObject.Parse(response.Content)["errors"]?.ToList();
        if (errors?.Any() == true)
        {
            throw new BadRequestException(string.Join(',', errors.Values<string>()));
        }
    }

    /// <summary>
    /// For example, UriBuilder("MedicalFile/5") yields "{base}/api/FileStore/MedicalFile/5", so the
    /// configured base URL should not end with a slash.
    /// </summary>
    private string UriBuilder(string url) => $"{_baseUrl}/api/FileStore/{url}";
}
