namespace VelraNo.Application.DTOs.Responses.Report;

/// <summary>
/// The time the daily report was last sent.
/// </summary>
public class LastSendDailyReportResponse
{
    public DateTime LastSendDate { get; set; }
}
