using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.Report;

/// <summary>
/// Filters of the doctors' reception summary: the reception date range, one doctor or a list of
/// doctors, and the deleted state; each applies only when it is given.
/// </summary>
public class GetDoctorReportParams : VelraNo.Application.Contracts.IDateTimeFilter
{
    public DateTimeFilterType? DateTimeFilterType { get; set; }
    public DateTime? From { get; set; }
    public DateTime? UpTo { get; set; }
    public TimeSpan? FromTime { get; set; }
    public TimeSpan? UpToTime { get; set; }
    public int? DoctorId { get; set; }
    public bool? IsDelete { get; set; }
    public List<int> DoctorIds { get; set; }
}
