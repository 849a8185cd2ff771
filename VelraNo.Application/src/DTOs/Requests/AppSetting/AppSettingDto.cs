/*
 * Application settings: dedication and login flags, API and optional app versions, the
 * certificate-downloader switch, and one upload rule per file type.
 */
namespace VelraNo.Application.DTOs.Requests.AppSetting;

public class AppSettingDto
{
    public bool IsDedicated { get; set; }
    public string ApiVersion { get; set; }
    public bool UseNewTaminAuth { get; set; }
    public bool UseBriritiaExternalLogin { get; set; }
    public bool ShowCertDownloader { get; set; }
    public string? AppVersion { get; set; }
    public List<FileUploadSetting> FileUploadSetting { get; set; }
}
