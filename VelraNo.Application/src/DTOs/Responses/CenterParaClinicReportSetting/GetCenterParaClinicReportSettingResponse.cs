namespace VelraNo.Application.DTOs.Responses.CenterParaClinicReportSetting;

/// <summary>
/// The CeneterParaClinicReportSetting's own columns, matched by name.
/// </summary>
public class GetCenterParaClinicReportSettingResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public int NumberOfReportPreparationDay { get; set; }
}
