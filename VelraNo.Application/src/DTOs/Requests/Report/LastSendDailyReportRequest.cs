namespace VelraNo.Application.DTOs.Requests.Report;

/// <summary>
/// The time the daily report was sent, to be kept as the last send.
/// </summary>
public class LastSendDailyReportRequest
{
    public DateTime LastSendDate { get; set; }
}
