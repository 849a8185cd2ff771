using System.Globalization;

namespace VelraNo.Application.Helpers;

public static partial class StringHelper
{
    /// <summary>
    /// The Gregorian date (midnight) of a Persian date text, yyyy/MM/dd or yyyy-MM-dd in Persian or
    /// Latin digits; a text that is no Persian date throws.
    /// </summary>
    public static DateTime ToMiladiDateTime(this string persianDate)
    {
        var parts = persianDate.PersianToEnglish().Trim().Split('/', '-');
        if (parts.Length != 3 || !int.TryParse(parts[0], out var year) || !int.TryParse(parts[1], out var month) ||
            !int.TryParse(parts[2], out var day))
            throw new FormatException($"'{persianDate}' is not a Persian date.");

        return new PersianCalendar().ToDateTime(year, month, day, 0, 0, 0, 0);
    }
}
