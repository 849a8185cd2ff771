/*
 * Reads and rewrites selected URL settings in the appsettings.json file under the content root.
 * UpdateAsync edits the raw JSON while GetAsync reads the values bound to AppConfiguration through
 * IOptions. A static semaphore lets only one update touch the file at a time.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.AppSettings;
using VelraNo.Shared.Common;

namespace VelraNo.Infrastructure.Services;

public class AppSettingJsonService : IAppSettingJsonService, ISingletonDependency
{
    private readonly IOptions<AppConfiguration> _configuration;
    private readonly IWebHostEnvironment _environment;
    /// <summary>
    /// Static with a count of 1, so it serialises writes across all instances, not just this
    /// singleton.
    /// </summary>
    private static readonly SemaphoreSlim _semaphore = new(1, 1);
    private string FilePath => Path.Combine(_environment.ContentRootPath, "appsettings.json");

    public AppSettingJsonService(
      IConfiguration _configuration,
      IOptions<AppConfiguration> options,
      IWebHostEnvironment _environment)
    {
        this._configuration = options;
        this._environment = _environment;
    }

    public async Task UpdateAsync(UpdateAppSettingJsonItemRequestDto dto)
    {
        await _semaphore.WaitAsync();
        try
        {
            // Whole file is read, patched as a JObject and written back; keys not touched here
            // keep their values.
            string json = await File.ReadAllTextAsync(FilePath);
            var jsonObj = JObject.Parse(json);
            // Blank or whitespace fields are skipped, so sending only PrescribeUrl leaves the
            // other four settings as they are. The file must already hold a Setting object, and a
            // License object inside it for the license URLs, or the indexer chain throws.
            if (!string.IsNullOrWhiteSpace(dto.PrescribeUrl))
                jsonObj["Setting"]["PrescribeUrl"] = (JToken)dto.PrescribeUrl;
            if (!string.IsNullOrWhiteSpace(dto.PrescribeUrl2))
                jsonObj["Setting"]["PrescribeUrl2"] = (JToken)dto.PrescribeUrl2;
            if (!string.IsNullOrWhiteSpace(dto.BaseSmsApiUrl))
                jsonObj["Setting"]["BaseSmsApiUrl"] = (JToken)dto.BaseSmsApiUrl;
            if (!string.IsNullOrWhiteSpace(dto.LicenseBaseUrl1))
                jsonObj["Setting"]["License"]["BaseUrl1"] = (JToken)dto.LicenseBaseUrl1;
            if (!string.IsNullOrWhiteSpace(dto.LicenseBaseUrl2))
                jsonObj["Setting"]["License"]["BaseUrl2"] = (JToken)dto.LicenseBaseUrl2;
            string text = JsonConvert.SerializeObject(jsonObj, Formatting.Indented);
            await File.WriteAllTextAsync(FilePath, text);
        }
        finally
        {
            // Released in finally so a read, parse or write failure does not leave later updates
            // waiting forever.
            _semaphore.Release();
        }
    }

    /// <summary>
    /// Values come from the bound options, not from the file written above.
    /// </summary>
    public async Task<UpdateAppSettingJsonItemRequestDto> GetAsync()
    {
        return new UpdateAppSettingJsonItemRequestDto()
        {
            PrescribeUrl = this._configuration.Value.Setting.PrescribeUrl,
            PrescribeUrl2 = this._configuration.Value.Setting.PrescribeUrl2,
            BaseSmsApiUrl = this._configuration.Value.Setting.BaseSmsApiUrl,
            LicenseBaseUrl1 = this._configuration.Value.Setting.License.BaseUrl1,
            LicenseBaseUrl2 = this._configuration.Value.Setting.License.BaseUrl2
        };
    }
}
