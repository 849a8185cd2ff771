namespace VelraNo.Application.Extensions;

public static class RoundingExtensions
{
    /// <summary>
    /// Rounds to a whole number, halves away from zero (7.5 gives 8).
    /// </summary>
    public static decimal AwayFromZero(this decimal value)
    {
        return Math.Round(value, MidpointRounding.AwayFromZero);
    }
}
