// Stands in for the DNTPersianUtils.Core package (not served by NuGet here): the digit conversions
// that VelraNo's files call.
namespace DNTPersianUtils.Core;

/// <summary>
/// Swaps Latin digits for Persian ones and back; every other character is kept as it is.
/// </summary>
public static class PersianNumbersUtils
{
    private const char PersianZero = '\u06F0';
    private const char ArabicIndicZero = '\u0660';

    /// <summary>
    /// Latin digits become Persian digits; separators, signs and letters stay as they are.
    /// </summary>
    public static string ToPersianNumbers(this string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;

        var chars = text.ToCharArray();
        for (var i = 0; i < chars.Length; i++)
        {
            if (chars[i] is >= '0' and <= '9')
                chars[i] = (char)(PersianZero + (chars[i] - '0'));
        }
        return new string(chars);
    }

    /// <summary>
    /// The number in Persian digits, without grouping; a minus sign stays in front.
    /// </summary>
    public static string ToPersianNumbers(this int number) =>
        number.ToString(System.Globalization.CultureInfo.InvariantCulture).ToPersianNumbers();

    /// <summary>
    /// Persian and Arabic-Indic digits become Latin digits, so the text can be parsed; every other
    /// character, separators included, is kept.
    /// </summary>
    public static string ToEnglishNumbers(this string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;

        var chars = text.ToCharArray();
        for (var i = 0; i < chars.Length; i++)
        {
            if (chars[i] >= PersianZero && chars[i] <= PersianZero + 9)
                chars[i] = (char)('0' + (chars[i] - PersianZero));
            else if (chars[i] >= ArabicIndicZero && chars[i] <= ArabicIndicZero + 9)
                chars[i] = (char)('0' + (chars[i] - ArabicIndicZero));
        }
        return new string(chars);
    }
}
