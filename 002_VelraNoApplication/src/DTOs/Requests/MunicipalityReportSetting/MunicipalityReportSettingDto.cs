namespace VelraNo.Application.DTOs.Requests.MunicipalityReportSetting;

public class MunicipalityReportSettingDto
{
}
