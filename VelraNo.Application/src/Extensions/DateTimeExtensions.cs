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

    /// <summary>
    /// The time of day on a 24-hour clock, e.g. 14:05.
    /// </summary>
    public static string To24Time(this DateTime date)
    {
        return date.ToString("HH:mm");
    }

    public static string To24Time(this TimeSpan time)
    {
        return time.ToString(@"hh\:mm");
    }

    /// <summary>
    /// Empty for no time.
    /// </summary>
    public static string To24Time(this TimeSpan? time)
    {
        return time?.To24Time() ?? string.Empty;
    }

    /// <summary>
    /// The last moment of the day, 23:59:59.999, that an end time of 23:59 stands for.
    /// </summary>
    private static readonly TimeSpan FixTime = new(0, 23, 59, 59, 999);

    /// <summary>
    /// An end time in the day's last minute (23:59) becomes the day's last moment, so a range up
    /// to it takes in the whole minute; any other time is kept.
    /// </summary>
    public static TimeSpan ToFixTime(this TimeSpan time)
    {
        return time.Hours == 23 && time.Minutes == 59 && time.Days == 0 ? FixTime : time;
    }

    public static TimeSpan? ToFixTime(this TimeSpan? time)
    {
        return time?.ToFixTime();
    }

    /// <summary>
    /// Whether the time is the day's last moment that ToFixTime gives; such an end is compared
    /// exactly, any other at minute precision.
    /// </summary>
    public static bool IsFixTime(this TimeSpan time)
    {
        return time == FixTime;
    }

    /// <summary>
    /// Empty for no date.
    /// </summary>
    public static string ToJalaliDate(this DateTime? date)
    {
        return date?.ToJalaliDate() ?? string.Empty;
    }

    /// <summary>
    /// The start (00:00) of the date's day.
    /// </summary>
    public static DateTime ToMiladiStartOfDay(this DateTime date)
    {
        return date.Date;
    }

    /// <summary>
    /// Whole years from the birth date to today; a birthday not yet reached this year does not
    /// count, e.g. born 2000-06-01 gives 23 on 2024-05-31 and 24 on 2024-06-01.
    /// </summary>
    public static int CalculateAge(this DateTime birthDate)
    {
        var today = DateTime.Today;
        var age = today.Year - birthDate.Year;
        return birthDate.Date > today.AddYears(-age) ? age - 1 : age;
    }

    /// <summary>
    /// Null for no birth date.
    /// </summary>
    public static int? CalculateAge(this DateTime? birthDate)
    {
        return birthDate?.CalculateAge();
    }

    public static int GetAge(this DateTime birthDate)
    {
        return birthDate.CalculateAge();
    }

    /// <summary>
    /// A date of the municipality report: the Jalali yyyy/MM/dd date.
    /// </summary>
    public static string ToMunicipalityDate(this DateTime date)
    {
        return date.ToJalaliDate();
    }

    /// <summary>
    /// Empty for no date.
    /// </summary>
    public static string ToMunicipalityDate(this DateTime? date)
    {
        return date?.ToMunicipalityDate() ?? string.Empty;
    }

    /// <summary>
    /// The Persian (Jalali) date as text, yyyy/MM/dd.
    /// </summary>
    public static string ToPersianDateString(this DateTime date)
    {
        return date.ToJalaliDate();
    }

    /// <summary>
    /// The Persian (Shamsi) year of the date, e.g. 2024-03-20 gives 1403.
    /// </summary>
    public static int ToShamsiYear(this DateTime date)
    {
        return Calendar.GetYear(date);
    }

    /// <summary>
    /// The day of the week of the date.
    /// </summary>
    public static DayOfWeek ToDayOfWeek(this DateTime date)
    {
        return date.DayOfWeek;
    }

    /// <summary>
    /// The Jalali year, month and day of the date, and its yyyy/MM/dd text as Date.
    /// </summary>
    public static (int Year, int Month, int Day, string Date) ToShamsi(this DateTime date)
    {
        return (Calendar.GetYear(date), Calendar.GetMonth(date), Calendar.GetDayOfMonth(date), date.ToJalaliDate());
    }

    /// <summary>
    /// The Gregorian day of month of the date.
    /// </summary>
    public static int GetDayOfMonthGregorian(this DateTime date)
    {
        return date.Day;
    }

    /// <summary>
    /// The Gregorian month of the date.
    /// </summary>
    public static int GetMonthGregorian(this DateTime date)
    {
        return date.Month;
    }

    /// <summary>
    /// A number of minutes as a duration, e.g. 15.Minutes() is a quarter of an hour; it is used
    /// as a TimeSpan or through its Period.
    /// </summary>
    public static MinuteDuration Minutes(this int minutes)
    {
        return new MinuteDuration(TimeSpan.FromMinutes(minutes));
    }

    /// <summary>
    /// The Persian date as yyyy/MM/dd.
    /// </summary>
    public static string ToPersianDateWithFormat(this DateTime date)
    {
        return $"{Calendar.GetYear(date):0000}/{Calendar.GetMonth(date):00}/{Calendar.GetDayOfMonth(date):00}";
    }

    /// <summary>
    /// The Persian name of the week day, e.g. شنبه for Saturday.
    /// </summary>
    public static string GetPersianDayOfWeekLong(this DateTime date)
    {
        return date.DayOfWeek switch
        {
            DayOfWeek.Saturday => "شنبه",
            DayOfWeek.Sunday => "یکشنبه",
            DayOfWeek.Monday => "دوشنبه",
            DayOfWeek.Tuesday => "سه شنبه",
            DayOfWeek.Wednesday => "چهارشنبه",
            DayOfWeek.Thursday => "پنجشنبه",
            _ => "جمعه"
        };
    }

    /// <summary>
    /// The age on the given day in whole years ("35 سال"); under a year, in whole months ("4 ماه").
    /// </summary>
    public static string GetCustomAge(this DateTime? birthDate, DateTime at)
    {
        if (birthDate is null)
            return string.Empty;
        var months = (at.Year - birthDate.Value.Year) * 12 + at.Month - birthDate.Value.Month - (at.Day < birthDate.Value.Day ? 1 : 0);
        return months >= 12 ? $"{months / 12} سال" : $"{Math.Max(months, 0)} ماه";
    }

    /// <summary>
    /// The week day and the Jalali date, e.g. شنبه 1403/01/04.
    /// </summary>
    public static string ToJalaliDateLongWeekday(this DateTime date)
    {
        return $"{date.GetPersianDayOfWeekLong()} {date.ToJalaliDate()}";
    }
}

/// <summary>
/// A duration given in minutes; Period is the TimeSpan it stands for.
/// </summary>
public readonly record struct MinuteDuration(TimeSpan Period)
{
    public static implicit operator TimeSpan(MinuteDuration duration) => duration.Period;
}
