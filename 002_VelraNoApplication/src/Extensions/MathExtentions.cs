namespace VelraNo.Application.Extensions;

public static class MathExtentions
{
    /// <summary>
    /// A factor line's payable from its per-unit price split: the basic insurer's (spAmount), the
    /// supplementary insurer's (sesAmount, times zarib, the coverage coefficient, when isMulZarib)
    /// and the patient's (userAmount) shares, times count, less discount; with no shares the unit
    /// price stands for them. With isSum false only the patient's part counts.
    /// </summary>
    public static decimal Calculate(decimal unitPrice, decimal spAmount = 0, decimal sesAmount = 0,
        decimal userAmount = 0, decimal count = 1, decimal discount = 0, decimal zarib = 1, bool isSum = true,
        bool isMulZarib = true)
    {
        if (!isSum)
            return userAmount * count - discount;

        var perUnit = spAmount + (isMulZarib ? sesAmount * zarib : sesAmount) + userAmount;
        if (perUnit == 0)
            perUnit = unitPrice;
        return perUnit * count - discount;
    }
}
