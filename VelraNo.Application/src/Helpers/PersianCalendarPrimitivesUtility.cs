using System.Globalization;

namespace VelraNo.Application.Helpers;

/// <summary>
/// The Persian (Jalali) calendar parts of a Gregorian date given as text (as DateTime.Parse reads
/// it in the current culture): month name, weekday name and day of month.
/// </summary>
public static class PersianCalendarPrimitivesUtility
{
    private static readonly PersianCalendar Calendar = new();

    private static readonly string[] MonthNames =
    [
        "فروردین", "اردیبهشت", "خرداد", "تیر", "مرداد", "شهریور",
        "مهر", "آبان", "آذر", "دی", "بهمن", "اسفند"
    ];

    private static readonly string[] DayNames =
        ["یکشنبه", "دوشنبه", "سه شنبه", "چهارشنبه", "پنجشنبه", "جمعه", "شنبه"];

    /// <summary>
    /// E.g. the text of 2024-03-20 gives "فروردین".
    /// </summary>
    public static string GetMonthGregorian(string gregorianDate)
    {
        return MonthNames[Calendar.GetMonth(DateTime.Parse(gregorianDate)) - 1];
    }

    /// <summary>
    /// E.g. the text of 2024-03-20, a Wednesday, gives "چهارشنبه".
    /// </summary>
    public static string GetDayOfWeekNameGregorian(string gregorianDate)
    {
        return DayNames[(int)DateTime.Parse(gregorianDate).DayOfWeek];
    }

    /// <summary>
    /// E.g. the text of 2024-03-20 gives "1" (1 Farvardin).
    /// </summary>
    public static string GetDayOfMonthGregorian(string gregorianDate)
    {
        return Calendar.GetDayOfMonth(DateTime.Parse(gregorianDate)).ToString();
    }
}
