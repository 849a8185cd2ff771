namespace VelraNo.Application.Extensions;

/// <summary>
/// Minutes and visit slots of a day's times.
/// </summary>
public static class TimeSpanExtensions
{
    /// <summary>
    /// The time as a count of minutes, e.g. 01:30 gives 90.
    /// </summary>
    public static double ToMinutes(this TimeSpan time) => time.TotalMinutes;

    /// <summary>
    /// The time of day of the date in minutes, e.g. 08:15 gives 495.
    /// </summary>
    public static double ToMinutes(this DateTime date) => date.TimeOfDay.TotalMinutes;

    public static TimeSpan ToTimeOfDay(this DateTime date) => date.TimeOfDay;

    /// <summary>
    /// No time counts as midnight.
    /// </summary>
    public static TimeSpan ToTimeSpan(this TimeSpan? time) => time ?? TimeSpan.Zero;

    /// <summary>
    /// True for a count above zero.
    /// </summary>
    public static bool IsDigit(this int value) => value > 0;

    /// <summary>
    /// The start minute of each visit from start up to end, one every visitTime minutes; e.g.
    /// 09:00 to 08:00 with 20 gives 480, 500, 520 and 540.
    /// </summary>
    public static List<int> GetTotalSpacesInDay(this TimeSpan end, TimeSpan start, int visitTime)
    {
        var spaces = new List<int>();
        for (var minute = (int)start.TotalMinutes; minute <= end.TotalMinutes; minute += Math.Max(visitTime, 1))
            spaces.Add(minute);
        return spaces;
    }

    /// <summary>
    /// The visit start minutes from midnight up to end.
    /// </summary>
    public static List<int> GetTotalSpacesInDay(this TimeSpan end, int visitTime) => end.GetTotalSpacesInDay(TimeSpan.Zero, visitTime);

    /// <summary>
    /// The visit start minutes from start up to the end of the day.
    /// </summary>
    public static List<int> GetSpacesInDay(this TimeSpan start, int visitTime) => TimeSpan.FromDays(1).GetTotalSpacesInDay(start, visitTime);
}
