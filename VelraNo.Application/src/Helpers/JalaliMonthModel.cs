namespace VelraNo.Application.Helpers;

/// <summary>
/// A Jalali month: its number and name, and its first and last day as Gregorian dates.
/// </summary>
public class JalaliMonthModel
{
    public int Year { get; set; }
    public int MonthNumber { get; set; }
    public string MonthName { get; set; }

    /// <summary>
    /// The month's name followed by its year.
    /// </summary>
    public string Title { get; set; }

    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
}
