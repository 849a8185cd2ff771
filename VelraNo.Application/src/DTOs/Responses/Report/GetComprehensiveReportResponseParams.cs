/*
 * Filters the comprehensive report by date through IDateTimeFilter, optional time-of-day bounds,
 * and doctor and assistant id lists. Every bound can be left unset.
 */
using VelraNo.Shared.AppEnums;
namespace VelraNo.Application.DTOs.Responses.Report;

public class GetComprehensiveReportResponseParams : VelraNo.Application.Contracts.IDateTimeFilter
{
    public DateTimeFilterType? DateTimeFilterType { get; set; }
    public DateTime? From { get; set; }
    public DateTime? UpTo { get; set; }
    public TimeSpan? FromTime { get; set; }
    public TimeSpan? UpToTime { get; set; }
    public int[] DoctorIds { get; set; }
    public int[] AssistantIds { get; set; }
}
