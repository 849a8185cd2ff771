using System.Globalization;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.Helpers;

/// <summary>
/// Turns days into the whole-number keys yyyyMMdd that the reports match dates by
/// (2024-03-05 gives 20240305), so a later day always has a larger key.
/// </summary>
public static class DateTimeToIntProvider
{
    public static int ConvertToInt(DateTime date) => date.Year * 10000 + date.Month * 100 + date.Day;

    public static List<int> ConvertToIntRange(IEnumerable<DateTime> dates) => dates.Select(ConvertToInt).ToList();
}

/// <summary>
/// Lists the days of a range, first and last day included.
/// </summary>
public class FindDatesInRangeService(FindDatesMode mode)
{
    /// <summary>
    /// In Year mode every day from start to end (times of day are dropped); an end before the
    /// start gives none.
    /// </summary>
    public List<DateTime> GetDates(DateTime start, DateTime end)
    {
        var dates = new List<DateTime>();
        if (mode != FindDatesMode.Year) return dates;
        for (var day = start.Date; day <= end.Date; day = day.AddDays(1))
            dates.Add(day);
        return dates;
    }
}
