namespace VelraNo.Application.DTOs.Responses;

/// <summary>
/// A log line of a treatment period: when, by whom and what.
/// </summary>
public class TreatmentReportLogResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public string Creator { get; set; }
    public string Text { get; set; }
}
