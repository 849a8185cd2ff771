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
}
