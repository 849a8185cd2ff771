/*
 * Describes a date-and-time range filter whose date bounds, times of day and filter kind are each
 * optional.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.Contracts;

public interface IDateTimeFilter
{
    DateTime? From { get; set; }
    DateTime? UpTo { get; set; }
    TimeSpan? FromTime { get; set; }
    TimeSpan? UpToTime { get; set; }
    DateTimeFilterType? DateTimeFilterType { get; set; }
}
