using System.Globalization;
using VelraNo.Application.Extensions;

namespace VelraNo.Application.Helpers;

/// <summary>
/// Conversions between the Persian (Jalali) calendar and DateTime, built on PersianCalendar.
/// Dates carry no time of day; a month runs from its first day to its last day, both inclusive.
/// Stateless, so the start registers it once (ISingletonDependency) for the services that take it.
/// </summary>
public class JalaliCalender : ISingletonDependency
{
    private static readonly PersianCalendar Calendar = new();

    private static readonly string[] MonthNames =
    [
        "فروردین", "اردیبهشت", "خرداد", "تیر", "مرداد", "شهریور",
        "مهر", "آبان", "آذر", "دی", "بهمن", "اسفند"
    ];

    /// <summary>
    /// The month with its Gregorian first and last day.
    /// </summary>
    public JalaliMonthModel GetPersianMonth(int year, int month)
    {
        var startDate = Calendar.ToDateTime(year, month, 1, 0, 0, 0, 0);
        var endDate = Calendar.ToDateTime(year, month, Calendar.GetDaysInMonth(year, month), 0, 0, 0, 0);
        return new JalaliMonthModel
        {
            Year = year,
            MonthNumber = month,
            MonthName = MonthNames[month - 1],
            Title = $"{MonthNames[month - 1]} {year}",
            StartDate = startDate,
            EndDate = endDate
        };
    }

    /// <summary>
    /// The twelve months of the year, in order.
    /// </summary>
    public IEnumerable<JalaliMonthModel> GetPersianMonths(int year)
    {
        return Enumerable.Range(1, 12).Select(month => GetPersianMonth(year, month));
    }

    /// <summary>
    /// Every day of the month, in order.
    /// </summary>
    public IEnumerable<JalaliDayModel> GetDayOfMonths(JalaliMonthModel month)
    {
        var days = Calendar.GetDaysInMonth(month.Year, month.MonthNumber);
        return Enumerable.Range(1, days).Select(day =>
        {
            var date = month.StartDate.Date.AddDays(day - 1);
            return new JalaliDayModel
            {
                Date = date,
                DayNumberInMonth = day,
                FriendlyName = date.ToJalaliDate()
            };
        });
    }

    /// <summary>
    /// The day number of a Jalali date written as yyyy/MM/dd.
    /// </summary>
    public int GetDayOfMonth(string jalaliDate)
    {
        return int.Parse(jalaliDate.Split('/', '-')[2]);
    }

    public DateTime PersianToGregorian(int year, int month, int day)
    {
        return Calendar.ToDateTime(year, month, day, 0, 0, 0, 0);
    }

    public bool IsValidYear(int year)
    {
        return year >= Calendar.GetYear(Calendar.MinSupportedDateTime) && year < Calendar.GetYear(Calendar.MaxSupportedDateTime);
    }

    public bool IsValidMonthNumber(int month)
    {
        return month is >= 1 and <= 12;
    }

    /// <summary>
    /// Reads a Jalali date written as yyyy/MM/dd (or with '-') into its Gregorian date.
    /// </summary>
    public bool TryParsePersianDate(string text, out DateTime date)
    {
        date = default;
        var parts = text?.Trim().Split('/', '-');
        if (parts is not { Length: 3 }
            || !int.TryParse(parts[0], out var year) || !int.TryParse(parts[1], out var month) || !int.TryParse(parts[2], out var day)
            || !IsValidYear(year) || !IsValidMonthNumber(month) || day < 1 || day > Calendar.GetDaysInMonth(year, month))
            return false;
        date = Calendar.ToDateTime(year, month, day, 0, 0, 0, 0);
        return true;
    }
}
