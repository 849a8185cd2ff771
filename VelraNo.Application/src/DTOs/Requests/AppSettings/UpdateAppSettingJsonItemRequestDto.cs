/*
 * New base URLs for the prescribe, SMS and license services, with two each for prescribe and
 * license.
 */
namespace VelraNo.Application.DTOs.Requests.AppSettings;

public class UpdateAppSettingJsonItemRequestDto
{
    public string PrescribeUrl { get; set; }
    public string PrescribeUrl2 { get; set; }
    public string BaseSmsApiUrl { get; set; }
    public string LicenseBaseUrl1 { get; set; }
    public string LicenseBaseUrl2 { get; set; }
}
