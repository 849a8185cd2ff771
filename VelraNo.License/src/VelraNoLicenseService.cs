using System.Data;
using System.Data.Common;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using RestSharp;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.License.DTOs;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.Common;

namespace VelraNo.License;

/// <summary>
/// Asks the licence server (License.BaseUrl1, then BaseUrl2) about a centre's licence key and keeps
/// the key with the server's last answer, one row per centre, in the velrano_license table.
/// </summary>
public class VelraNoLicenseService(ApplicationDbContext context, IOptions<AppConfiguration> options)
    : IVelraNoLicenseService, IScopedDependency
{
    private const string TableName = "velrano_license";
    private const string NoLicenseMessage = "لایسنس معتبری برای این مرکز یافت نشد";
    private const string ServerUnreachableMessage = "خطا در برقراری ارتباط با سرور لایسنس";
    private bool _tableReady;

    public bool IsTableExist()
    {
        using var command = CreateCommand("SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = @name", ("@name", TableName));
        context.Database.OpenConnection();
        try
        {
            return Convert.ToInt32(command.ExecuteScalar()) > 0;
        }
        finally
        {
            context.Database.CloseConnection();
        }
    }

    /// <summary>
    /// Lower-case names and types that SQL Server and PostgreSQL both read the same way.
    /// </summary>
    public void CreateTable()
    {
        using var command = CreateCommand($"CREATE TABLE {TableName} (clinic_id INT NULL, office_id INT NULL, license_key VARCHAR(200) NOT NULL, license_info VARCHAR(4000) NULL)");
        context.Database.OpenConnection();
        try
        {
            command.ExecuteNonQuery();
        }
        finally
        {
            context.Database.CloseConnection();
        }
    }

    /// <summary>
    /// Stores the key for the centre with what the server says of it; when no server answers, the
    /// key is stored alone and the next check asks again.
    /// </summary>
    public async Task UpdateAsync(string licenseKey, BaseCenterDto centerInfo)
    {
        var licenseInfo = await AskServerAsync("api/License/Check", licenseKey, centerInfo);
        await SaveAsync(centerInfo, licenseKey, licenseInfo);
    }

    /// <summary>
    /// A route that no module of AppModules covers is open; a covered one needs a valid licence
    /// that holds one of its modules (base modules come with every valid licence).
    /// </summary>
    public async Task<(bool isAccess, string message)> CheckAccess(PathString path, string requestBody, BaseCenterDto centerInfo)
    {
        var route = path.Value?.Trim('/') ?? string.Empty;
        var modules = AppModules.GetAll().Where(m => m.Actions.Any(a => Covers(a, route))).ToList();
        if (modules.Count == 0)
            return (true, null);

        var (isValid, licenseInfo) = await CheckLicenseAsync(centerInfo);
        if (!isValid)
            return (false, licenseInfo.Message ?? NoLicenseMessage);
        if (modules.Any(m => m.IsBase || licenseInfo.ModuleIds?.Contains(m.Id) == true))
            return (true, null);
        return (false, $"ماژول [{modules[0].Name}] در لایسنس این مرکز وجود ندارد");
    }

    /// <summary>
    /// The key is stored only when the server accepts it, so a rejected activation leaves the
    /// centre's licence as it was.
    /// </summary>
    public async Task<LicenseInfoResponseDto> ActivateLicenseAsync(ActivateLicenseKeyRequestDto request, BaseCenterDto centerInfo)
    {
        var licenseInfo = await AskServerAsync("api/License/Activate", request.LicenseKey, centerInfo)
                          ?? new LicenseInfoResponseDto { Message = ServerUnreachableMessage };
        if (IsValid(licenseInfo))
            await SaveAsync(centerInfo, request.LicenseKey, licenseInfo);
        return licenseInfo;
    }

    public async Task<(bool isValid, LicenseInfoResponseDto licenseInfo)> CheckLicenseAsync(BaseCenterDto centerInfo, bool forceFromServer = false)
    {
        var (licenseKey, licenseInfo) = await ReadAsync(centerInfo);
        if (licenseKey == null)
            return (false, new LicenseInfoResponseDto { Message = NoLicenseMessage });

        if (forceFromServer || licenseInfo == null)
        {
            licenseInfo = await AskServerAsync("api/License/Check", licenseKey, centerInfo);
            if (licenseInfo == null)
                return (false, new LicenseInfoResponseDto { Message = ServerUnreachableMessage });
            await SaveAsync(centerInfo, licenseKey, licenseInfo);
        }

        return (IsValid(licenseInfo), licenseInfo);
    }

    private static bool IsValid(LicenseInfoResponseDto licenseInfo) =>
        licenseInfo.IsValid && (licenseInfo.ExpireDate == null || licenseInfo.ExpireDate > DateTime.Now);

    /// <summary>
    /// With a Prefix the action covers the routes under it (only the listed Methods when it has
    /// some); without one each of its Methods is a whole route.
    /// </summary>
    private static bool Covers(Action action, string route)
    {
        if (string.IsNullOrEmpty(action.Prefix))
            return action.Methods?.Any(m => string.Equals(m.Trim('/'), route, StringComparison.OrdinalIgnoreCase)) == true;
        if (!route.StartsWith(action.Prefix, StringComparison.OrdinalIgnoreCase))
            return false;
        var rest = route[action.Prefix.Length..];
        if (rest.Length > 0 && rest[0] != '/')
            return false;
        rest = rest.TrimStart('/');
        return action.Methods == null || action.Methods.Count == 0 ||
               action.Methods.Any(m => rest.Equals(m, StringComparison.OrdinalIgnoreCase) || rest.StartsWith(m + "/", StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Null when neither server gave an answer; a server that can't be reached or fails (5xx) hands
    /// over to the next one.
    /// </summary>
    private async Task<LicenseInfoResponseDto> AskServerAsync(string resource, string licenseKey, BaseCenterDto centerInfo)
    {
        var license = options.Value.Setting?.License;
        foreach (var baseUrl in new[] { license?.BaseUrl1, license?.BaseUrl2 }.Where(u => !string.IsNullOrWhiteSpace(u)))
        {
            using var client = new RestClient(baseUrl);
            var request = new RestRequest(resource, Method.Post)
                .AddJsonBody(new { LicenseKey = licenseKey, centerInfo.ClinicId, centerInfo.OfficeId });
            var response = await client.ExecuteAsync(request);
            // RestSharp reports status 0 when no HTTP response arrived.
            if (response.StatusCode == 0 || (int)response.StatusCode >= 500 || string.IsNullOrEmpty(response.Content))
                continue;
            try
            {
                return JsonConvert.DeserializeObject<LicenseInfoResponseDto>(response.Content);
            }
            catch (JsonException)
            {
            }
        }

        return null;
    }

    private async Task<(string licenseKey, LicenseInfoResponseDto licenseInfo)> ReadAsync(BaseCenterDto centerInfo)
    {
        EnsureTable();
        await using var command = CreateCommand($"SELECT license_key, license_info FROM {TableName} WHERE COALESCE(clinic_id, 0) = @clinicId AND COALESCE(office_id, 0) = @officeId",
            ("@clinicId", centerInfo.ClinicId ?? 0), ("@officeId", centerInfo.OfficeId ?? 0));
        await context.Database.OpenConnectionAsync();
        try
        {
            await using var reader = await command.ExecuteReaderAsync();
            if (!await reader.ReadAsync())
                return (null, null);
            var licenseInfo = reader.IsDBNull(1) ? null : JsonConvert.DeserializeObject<LicenseInfoResponseDto>(reader.GetString(1));
            return (reader.GetString(0), licenseInfo);
        }
        finally
        {
            await context.Database.CloseConnectionAsync();
        }
    }

    private async Task SaveAsync(BaseCenterDto centerInfo, string licenseKey, LicenseInfoResponseDto licenseInfo)
    {
        EnsureTable();
        (string, object)[] parameters =
        [
            ("@clinicId", centerInfo.ClinicId ?? 0), ("@officeId", centerInfo.OfficeId ?? 0), ("@licenseKey", licenseKey),
            ("@licenseInfo", licenseInfo == null ? null : JsonConvert.SerializeObject(licenseInfo))
        ];
        await using var update = CreateCommand($"UPDATE {TableName} SET license_key = @licenseKey, license_info = @licenseInfo WHERE COALESCE(clinic_id, 0) = @clinicId AND COALESCE(office_id, 0) = @officeId", parameters);
        await using var insert = CreateCommand($"INSERT INTO {TableName} (clinic_id, office_id, license_key, license_info) VALUES (NULLIF(@clinicId, 0), NULLIF(@officeId, 0), @licenseKey, @licenseInfo)", parameters);
        await context.Database.OpenConnectionAsync();
        try
        {
            if (await update.ExecuteNonQueryAsync() == 0)
                await insert.ExecuteNonQueryAsync();
        }
        finally
        {
            await context.Database.CloseConnectionAsync();
        }
    }

    private void EnsureTable()
    {
        if (_tableReady)
            return;
        if (!IsTableExist())
            CreateTable();
        _tableReady = true;
    }

    private DbCommand CreateCommand(string sql, params (string name, object value)[] parameters)
    {
        var command = context.Database.GetDbConnection().CreateCommand();
        command.CommandText = sql;
        command.Transaction = context.Database.CurrentTransaction?.GetDbTransaction();
        foreach (var (name, value) in parameters)
        {
            var parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.DbType = value is int ? DbType.Int32 : DbType.String;
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
        }
        return command;
    }
}
