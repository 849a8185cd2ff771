using System.Globalization;

namespace VelraNo.Application.Helpers;

/// <summary>
/// Date helpers of the salary services.
/// </summary>
public class DateHelpers
{
    /// <summary>
    /// Today's Jalali year and month.
    /// </summary>
    public static (int JalaliYear, int JalaliMonth) GetMonthStartAndEndDates()
    {
        var calendar = new PersianCalendar();
        var today = DateTime.Today;
        return (calendar.GetYear(today), calendar.GetMonth(today));
    }
}
