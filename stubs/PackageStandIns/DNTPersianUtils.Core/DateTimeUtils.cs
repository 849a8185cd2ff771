// Stands in for the DNTPersianUtils.Core package (not served by NuGet here): the date helper that
// VelraNo's files call.
namespace DNTPersianUtils.Core;

/// <summary>
/// Conversions between DateTime and the date-only types.
/// </summary>
public static class DateTimeUtils
{
    /// <summary>
    /// The calendar day of the value; its time of day is dropped.
    /// </summary>
    public static DateOnly ToDateOnly(this DateTime dateTime) => DateOnly.FromDateTime(dateTime);
}
