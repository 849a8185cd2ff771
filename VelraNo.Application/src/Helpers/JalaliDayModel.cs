namespace VelraNo.Application.Helpers;

/// <summary>
/// One day of a Jalali month.
/// </summary>
public class JalaliDayModel
{
    public DateTime Date { get; set; }
    public int DayNumberInMonth { get; set; }

    /// <summary>
    /// The day's Jalali date, yyyy/MM/dd.
    /// </summary>
    public string FriendlyName { get; set; }
}
