using System.Globalization;

namespace VelraNo.Application.Extensions;

public static class StringExtensions
{
    /// <summary>
    /// The text as a whole number; 0 when it is empty or not a number.
    /// </summary>
    public static int ToInt(this string value) =>
        int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result) ? result : 0;

    /// <summary>
    /// The text as a long whole number; 0 when it is empty or not a number.
    /// </summary>
    public static long ToLong(this string value) =>
        long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result) ? result : 0;

    /// <summary>
    /// A time text as hours: "12:30" gives 12.5, a plain number is taken as hours; 0 when empty
    /// or not a time.
    /// </summary>
    public static decimal ToTimeDecimal(this string value)
    {
        var parts = (value ?? "").Split(':');
        if (!decimal.TryParse(parts[0], NumberStyles.Number, CultureInfo.InvariantCulture, out var hours))
            return 0;
        return parts.Length > 1 && int.TryParse(parts[1], out var minutes) ? hours + minutes / 60m : hours;
    }
}
