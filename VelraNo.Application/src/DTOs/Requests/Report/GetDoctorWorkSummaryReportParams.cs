/*
 * Filters for a doctor's work summary: the date-time filter, doctors as one id or an array, room,
 * department or departments, center and secretary. From is nullable but To is a plain DateTime, so
 * it is DateTime.MinValue when it is not sent.
 */
using VelraNo.Shared.AppEnums;
namespace VelraNo.Application.DTOs.Requests.Report;

public class GetDoctorWorkSummaryReportParams : VelraNo.Application.Contracts.IDateTimeFilter
{
    public DateTimeFilterType? DateTimeFilterType { get; set; }
    public TimeSpan? UpToTime { get; set; }
    public TimeSpan? FromTime { get; set; }
    public DateTime? UpTo { get; set; }
    public int[] DoctorIds { get; set; }
    public bool IsDelete { get; set; }
    public int? RoomId { get; set; }
    public int DepartmentId { get; set; }
    public List<int> DepartmentIds { get; set; }
    public DateTime? From { get; set; }
    public DateTime To { get; set; }
    public int CenterId { get; set; }
    public int? SecretaryId { get; set; }
    public int DoctorId { get; set; }
}
