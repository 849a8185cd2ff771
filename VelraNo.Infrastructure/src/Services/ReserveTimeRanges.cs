namespace VelraNo.Infrastructure.Services;

/// <summary>
/// A moment of the calendar; compared with a time of day, only its time of day counts.
/// </summary>
public readonly struct PersianDateTime
{
    /// <summary>
    /// Now.
    /// </summary>
    public PersianDateTime() => DateTime = DateTime.Now;

    public PersianDateTime(DateTime dateTime) => DateTime = dateTime;

    public DateTime DateTime { get; }
    public TimeSpan TimeOfDay => DateTime.TimeOfDay;

    public PersianDateTime AddDays(double days) => new(DateTime.AddDays(days));
    public PersianDateTime Add(TimeSpan span) => new(DateTime.Add(span));

    public static bool operator <(PersianDateTime a, PersianDateTime b) => a.DateTime < b.DateTime;
    public static bool operator >(PersianDateTime a, PersianDateTime b) => a.DateTime > b.DateTime;
    public static bool operator <(PersianDateTime a, TimeSpan timeOfDay) => a.TimeOfDay < timeOfDay;
    public static bool operator >(PersianDateTime a, TimeSpan timeOfDay) => a.TimeOfDay > timeOfDay;
    public static bool operator <=(PersianDateTime a, TimeSpan timeOfDay) => a.TimeOfDay <= timeOfDay;
    public static bool operator >=(PersianDateTime a, TimeSpan timeOfDay) => a.TimeOfDay >= timeOfDay;
}

/// <summary>
/// A span of time from StartTime to EndTime, cut into visits.
/// </summary>
public class TimeRange(PersianDateTime startTime, PersianDateTime endTime)
{
    public PersianDateTime StartTime { get; } = startTime;
    public PersianDateTime EndTime { get; } = endTime;

    /// <summary>
    /// Whether the span ends after it starts.
    /// </summary>
    public bool IsEventuallyRange => EndTime > StartTime;

    /// <summary>
    /// Consecutive pieces of the given length from the start; the last one ends at the end of the span.
    /// </summary>
    public IEnumerable<TimeRange> MakeChunksWithEach(TimeSpan each)
    {
        if (each <= TimeSpan.Zero) yield break;
        for (var start = StartTime; start < EndTime; start = start.Add(each))
        {
            var end = start.Add(each);
            yield return new TimeRange(start, end > EndTime ? EndTime : end);
        }
    }

    /// <summary>
    /// Consecutive whole pieces of the given length from the start that fit in the span.
    /// </summary>
    public IEnumerable<TimeRange> MakeChunks(TimeSpan size) =>
        MakeChunksWithEach(size).Where(x => x.EndTime.DateTime - x.StartTime.DateTime == size);
}

/// <summary>
/// A span between two moments.
/// </summary>
public class DateTimeRange(DateTime start, DateTime end)
{
    public DateTime Start { get; } = start;
    public DateTime End { get; } = end;

    public bool IsEventuallyRange => End > Start;

    /// <summary>
    /// Whether the two spans share some time (touching ends do not).
    /// </summary>
    public bool IsOverlappedWith(DateTimeRange other) => Start < other.End && other.Start < End;
}

/// <summary>
/// One visit slot; Visit is its time of day on a fixed date, to compare with a day's working span.
/// </summary>
public class TimeVisit(PersianDateTime startTime, PersianDateTime endTime)
{
    public PersianDateTime StartTime { get; } = startTime;
    public PersianDateTime EndTime { get; } = endTime;

    public DateTimeRange Visit => new(new DateTime(2000, 1, 1) + StartTime.TimeOfDay, new DateTime(2000, 1, 1) + EndTime.TimeOfDay);
}
