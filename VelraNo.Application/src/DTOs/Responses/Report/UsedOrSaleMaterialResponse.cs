/*
 * Represents one used or sold material line whose amount and Jalali date are derived from the
 * stored price, count and creation time.
 */
using VelraNo.Application.Extensions;

namespace VelraNo.Application.DTOs.Responses.Report;

public class UsedOrSaleMaterialResponse
{
    public int Id { get; set; }
    public string PersonFullName { get; set; }
    public string MaterialName { get; set; }
    public long Price { get; set; }
    public decimal Count { get; set; }
    public int? FactorId { get; set; }
    public int MaterialId { get; set; }
    /// <summary>
    /// Multiplying the long Price by the decimal Count gives a decimal, and ToRoundMoney turns it
    /// into a long; Price 1000 with Count 2.5 gives 2500 before rounding.
    /// </summary>
    public long TotalAmount => (Price * Count).ToRoundMoney();
    public DateTime CreateDate { get; set; }
    public string JalaliCreateDate => CreateDate.ToJalaliDateTime();
    public int? ReceptionId { get; set; }
    public string CustomReceptionId { get; set; }
    public string CustomFactorId { get; set; }
}
