namespace VelraNo.Application.DTOs.Requests.CenterSetting;

/// <summary>
/// The header and footer images of a center's para-clinic reports, as Base64 text; null prints none.
/// </summary>
public class ParaClinicReportSettingDto
{
    public string HeaderFile { get; set; }
    public string FooterFile { get; set; }
}
