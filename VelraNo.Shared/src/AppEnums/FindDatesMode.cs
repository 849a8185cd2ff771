namespace VelraNo.Shared.AppEnums;

/// <summary>
/// How FindDatesInRangeService lists the days of a range.
/// </summary>
public enum FindDatesMode
{
    Year = 1
}
