namespace VelraNo.Application.Helpers;

/// <summary>
/// Date helpers of the accounting requests.
/// </summary>
public static class DateHelper
{
    /// <summary>
    /// The date as a Jalali date text (e.g. 1403/01/01); none when there is no date.
    /// </summary>
    public static string ToPersianDate(DateTime? date) => date?.ToPersianDateString();
}
