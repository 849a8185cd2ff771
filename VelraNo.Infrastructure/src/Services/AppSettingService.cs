/*
 * Combines the single database-stored app version with feature flags from AppConfiguration and
 * fixed file-upload limits into one AppSettingDto. GetAsync serves that DTO from the cache when
 * present and builds and caches it otherwise. UpdateASync writes the version and clears the cache
 * entry, so the next GetAsync rebuilds it from current data.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.AppSetting;
using VelraNo.Application.Helpers;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.Common;

namespace VelraNo.Infrastructure.Services;

public class AppSettingService : IAppSettingService, IScopedDependency
{
    private ApplicationDbContext _context { get; set; }
    private readonly ICacheService _cacheService;
    private readonly AppConfiguration _configuration;
    /// <summary>
    /// Single key for the whole DTO, shared by GetAsync and UpdateASync.
    /// </summary>
    private const string CacheKey = "VELRANOAPPSETTING";
    /// <summary>
    /// Passed as the cache expiry; 1440 minutes is 24 hours.
    /// </summary>
    private const int CacheExpireMinute = 1440;

    public AppSettingService(ApplicationDbContext context,
        ICacheService cacheService,
        IOptions<AppConfiguration> options)
    {
        _context = context;
        _cacheService = cacheService;
        _configuration = options.Value;
    }

    public async Task UpdateASync(AppSettingDto appSettingDto)
    {
        Ensure.ArgumentNotNull(appSettingDto, nameof(appSettingDto));

        // Table is treated as holding one row; the first row found is updated, or one is created
        // when the table is empty.
        var currentSetting = await _context.AppSetting.FirstOrDefaultAsync();
        if (currentSetting is null)
        {
            currentSetting = new Domain.Entities.AppSetting()
            {
                AppVersion = appSettingDto.AppVersion,
            };

            _context.AppSetting.Add(currentSetting);
        }
        else
        {
            currentSetting.AppVersion = appSettingDto.AppVersion;

        }

        await _context.SaveChangesAsync();
        // Cache is cleared only after a successful save; if SaveChangesAsync throws, the cached
        // DTO stays as it was.
        _cacheService.Clear(CacheKey);
    }

    public async Task<AppSettingDto> GetAsync()
    {
        // Cache hit returns the stored DTO without reading configuration or the database.
        if (_cacheService.TryGetValue(CacheKey, out AppSettingDto cachedItem))
            return cachedItem!;

        var (isDedicated, version,useNewTaminAuth, useBriritiaExternalLogin, showCertDownloader, fileUploadSettings) = GetSetting();

        var currentSetting = await _context.AppSetting.AsNoTracking().FirstOrDefaultAsync();

        // With no row yet, the DTO carries only the configuration flags. AppVersion and
        // FileUploadSetting stay unset, and the result is not cached, so every call queries again
        // until a row exists.
        if (currentSetting is null)
            return new AppSettingDto
            {
                IsDedicated = isDedicated,
                ApiVersion = version,
                UseNewTaminAuth = useNewTaminAuth,
                UseBriritiaExternalLogin = useBriritiaExternalLogin,
                ShowCertDownloader = showCertDownloader,
            };

        var result = new AppSettingDto
        {
            AppVersion = currentSetting.AppVersion,
            IsDedicated = isDedicated,
            ApiVersion = version,
            UseNewTaminAuth = useNewTaminAuth,
            UseBriritiaExternalLogin = useBriritiaExternalLogin,
            FileUploadSetting = fileUploadSettings,
            ShowCertDownloader = showCertDownloader,
        };

        // Only the full result, built from an existing row, is cached.
        _cacheService.Set(CacheKey, result, CacheExpireMinute);

        return result;
    }


    /// <summary>
    /// Flags are read from the bound AppConfiguration on every call; the upload limits are fixed in
    /// code.
    /// </summary>
    private (bool isDedicated, string version, bool useNewTaminAuth, bool useBriritiaExternalLogin, bool showCertDownloader,
        List<FileUploadSetting> fileUploadSettings) GetSetting()
    {
        var isDedicated = _configuration.Setting.IsDedicated;
        var version = _configuration.Setting.Version;
        var useNewTaminAuth = _configuration.Setting.UseNewTaminAuth;
        var useBriritiaExternalLogin = _configuration.Setting.UseBriritiaExternalLogin;
        var showCertDownloader = _configuration.Setting.ShowCertDownloader;

        // Extensions are lowercase without a leading dot; only patient files also accept pdf.
        var profileValidExtension = new[] { "jpg", "jpeg", "png", "gif", "bmp", "webp" };
        var patientValidExtension = new[] { "jpg", "jpeg", "png", "gif", "bmp", "webp", "pdf" };
        var signatureValidExtension = new[] { "jpg", "jpeg", "png" };


        // MaximumSize is in bytes: Profile 500 * 1024 = 512,000 and Patient 5 * 1024 * 1024 =
        // 5,242,880. Signature uses 1000 rather than 1024, giving 200,000 bytes. The friendly
        // names are display text only and are not checked against the sizes.
        var fileUploadSettings = new List<FileUploadSetting>
        {
            new FileUploadSetting
            {
                Type = "Profile",
                MaximumSize = 500 * 1024,
                MaximumSizeFriendlyName = "۵۰۰ کیلوبایت",
                ValidExtensions = profileValidExtension,
            },
            new()
            {
                Type = "Patient",
                MaximumSize = 5 * 1024 * 1024,
                MaximumSizeFriendlyName = "۵ مگابایت",
                ValidExtensions = patientValidExtension,
            },
            new()
            {
                Type = "Signature",
                MaximumSize = 200 * 1000,
                MaximumSizeFriendlyName = "۲۰۰ کیلوبایت",
                ValidExtensions = signatureValidExtension,
            }
        };

        return (isDedicated, version,useNewTaminAuth,useBriritiaExternalLogin,showCertDownloader, fileUploadSettings);
    }
}
