using System.Globalization;

namespace VelraNo.Application.Extensions;

/// <summary>
/// Jalali (Persian calendar) formatting of dates.
/// </summary>
public static class DateTimeExtensions
{
    private static readonly PersianCalendar Calendar = new();

    /// <summary>
    /// The date as a Jalali yyyy/MM/dd string, e.g. 2024-03-20 gives 1403/01/01.
    /// </summary>
    public static string ToJalaliDate(this DateTime date)
    {
        return $"{Calendar.GetYear(date):0000}/{Calendar.GetMonth(date):00}/{Calendar.GetDayOfMonth(date):00}";
    }

    /// <summary>
    /// The date and time as a Jalali yyyy/MM/dd HH:mm string, e.g. 2024-03-20 14:05 gives
    /// 1403/01/01 14:05.
    /// </summary>
    public static string ToJalaliDateTime(this DateTime date)
    {
        return $"{date.ToJalaliDate()} {date:HH:mm}";
    }
}
