namespace VelraNo.Application.Helpers;

public static partial class StringHelper
{
    /// <summary>
    /// The Gregorian date (midnight) of a Persian date text, yyyy/MM/dd or yyyy-MM-dd in Persian or
    /// Latin digits; a text that is no Persian date throws.
    /// </summary>
    public static DateTime ToMiladiDateTime(this string persianDate) =>
        new JalaliCalender().TryParsePersianDate(persianDate.PersianToEnglish(), out var date)
            ? date
            : throw new FormatException($"'{persianDate}' is not a Persian date.");
}
