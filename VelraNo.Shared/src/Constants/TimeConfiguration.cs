namespace VelraNo.Shared.Constants;

/// <summary>
/// Bounds of a working day used where no schedule sets them.
/// </summary>
public static class TimeConfiguration
{
    /// <summary>
    /// The whole day, 00:00 up to 24:00.
    /// </summary>
    public static TimeSpan GetDayTimeInterval() => TimeSpan.FromDays(1);

    /// <summary>
    /// A number of minutes as a time span, e.g. 90 gives 01:30.
    /// </summary>
    public static TimeSpan ConvertMinuteToTime(int minutes) => TimeSpan.FromMinutes(minutes);
}
