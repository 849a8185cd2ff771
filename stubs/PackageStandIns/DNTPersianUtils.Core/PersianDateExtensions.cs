// Stands in for the DNTPersianUtils.Core package (not served by NuGet here): the Persian (Jalali)
// date text that VelraNo's files call, worked out through System.Globalization.PersianCalendar.
using System.Globalization;

namespace DNTPersianUtils.Core;

/// <summary>
/// Gregorian dates written as Persian (Jalali) calendar text.
/// </summary>
public static class PersianDateExtensions
{
    private static readonly PersianCalendar Calendar = new();

    private static readonly string[] MonthNames =
    [
        "فروردین", "اردیبهشت", "خرداد", "تیر", "مرداد", "شهریور",
        "مهر", "آبان", "آذر", "دی", "بهمن", "اسفند"
    ];

    /// <summary>
    /// Indexed by DayOfWeek, so Sunday comes first.
    /// </summary>
    private static readonly string[] WeekDayNames =
    [
        "یکشنبه", "دوشنبه", "سه شنبه", "چهارشنبه", "پنجشنبه", "جمعه", "شنبه"
    ];

    /// <summary>
    /// The date as "weekday day month-name year" in the Persian calendar, in Persian digits, for
    /// example 2017-01-10 gives "سه شنبه ۲۱ دی ۱۳۹۵". The time of day is ignored.
    /// </summary>
    public static string ToPersianDateTextify(this DateTime dateTime)
    {
        var year = Calendar.GetYear(dateTime);
        var month = Calendar.GetMonth(dateTime);
        var day = Calendar.GetDayOfMonth(dateTime);
        var weekDay = WeekDayNames[(int)Calendar.GetDayOfWeek(dateTime)];
        return $"{weekDay} {day.ToPersianNumbers()} {MonthNames[month - 1]} {year.ToPersianNumbers()}";
    }

    /// <summary>
    /// An empty string when there is no date.
    /// </summary>
    public static string ToPersianDateTextify(this DateTime? dateTime) =>
        dateTime.HasValue ? dateTime.Value.ToPersianDateTextify() : string.Empty;
}
