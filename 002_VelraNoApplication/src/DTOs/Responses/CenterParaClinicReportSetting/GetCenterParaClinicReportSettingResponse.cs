namespace VelraNo.Application.DTOs.Responses.CenterParaClinicReportSetting;

public class GetCenterParaClinicReportSettingResponse
{
}
