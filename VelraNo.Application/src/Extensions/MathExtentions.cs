namespace VelraNo.Application.Extensions;

public static class MathExtentions
{
    /// <summary>
    /// A factor line's payable from its price split, whose shares are line totals: the basic
    /// insurer's (spAmount), the supplementary insurer's (sesAmount, times zarib, the coverage
    /// coefficient, when isMulZarib) and the patient's (userAmount), less discount; with no shares
    /// it is unitPrice x count less discount. With isSum false only the patient's part counts.
    /// </summary>
    public static decimal Calculate(decimal unitPrice, decimal spAmount = 0, decimal sesAmount = 0,
        decimal userAmount = 0, decimal count = 1, decimal discount = 0, decimal zarib = 1, bool isSum = true,
        bool isMulZarib = true)
    {
        if (!isSum)
            return userAmount - discount;

        if (spAmount == 0 && sesAmount == 0 && userAmount == 0)
            return unitPrice * count - discount;
        return spAmount + (isMulZarib ? sesAmount * zarib : sesAmount) + userAmount - discount;
    }
}
