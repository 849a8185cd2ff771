namespace VelraNo.Application.DTOs.Requests.CenterSetting;

/// <summary>
/// The daily summary report SMS part of a center's settings.
/// </summary>
public class DailyReportSettingDto
{
    public bool SendSummaryReportSms { get; set; }
    public string[] SummaryReportSmsReceivers { get; set; }
    public TimeSpan? SummaryReportStartTime { get; set; }
    public TimeSpan? SummaryReportEndTime { get; set; }
}
