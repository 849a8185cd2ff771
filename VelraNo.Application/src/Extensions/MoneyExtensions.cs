namespace VelraNo.Application.Extensions;

public static class MoneyExtensions
{
    /// <summary>
    /// Rounds an amount to a whole rial, halves away from zero (12.5 gives 13, -12.5 gives -13).
    /// </summary>
    public static long ToRoundMoney(this decimal amount)
    {
        return (long)Math.Round(amount, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// A long amount is already whole rials, so rounding as ToRoundMoney does leaves it as it is.
    /// </summary>
    public static long ToRoundValue(this long amount)
    {
        return amount;
    }

    /// <summary>
    /// An amount as text with thousands separators (1000000 gives "1,000,000").
    /// </summary>
    public static string ToMoney(this long amount)
    {
        return amount.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A figure of a report as text with thousands separators, fractions rounded away
    /// (1234567.6 gives "1,234,568").
    /// </summary>
    public static string SeparateMoneySections(this decimal amount)
    {
        return amount.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string SeparateMoneySections(this double amount) => ((decimal)amount).SeparateMoneySections();

    public static string SeparateMoneySections(this int amount) => ((long)amount).ToMoney();

    public static string SeparateMoneySections(this long amount) => amount.ToMoney();
}
