/*
 * Paged attendance report, optionally for one user, between a From and UpTo date, each with an
 * optional time of day.
 */
namespace VelraNo.Application.DTOs.Requests.Attendance;

public class GetCenterAttendanceReportParams
{
    public int? UserId { get; set; }
    public DateTime? From { get; set; }
    public TimeSpan? FromTime { get; set; }
    public DateTime? UpTo { get; set; }
    public TimeSpan? UpToTime { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
