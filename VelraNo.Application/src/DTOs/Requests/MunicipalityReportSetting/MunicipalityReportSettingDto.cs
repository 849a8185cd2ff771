namespace VelraNo.Application.DTOs.Requests.MunicipalityReportSetting;

/// <summary>
/// The current center's codes sent with the municipality report.
/// </summary>
public class MunicipalityReportSettingDto
{
    public string CenterCode { get; set; }
    public string CenterName { get; set; }
    public string SoftwareCreatorCode { get; set; }
}
