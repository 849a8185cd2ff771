/*
 * A coupon setting of a clinic or office. It holds its title, the scores needed, a discount
 * percent, an enabled flag, a min-to-max score range and a coupon count.
 */
namespace VelraNo.Application.DTOs.Requests.CouponSettings;

/// <summary>
/// The CouponSetting's own columns, matched by name.
/// </summary>
public class GetCouponSettingResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public string Title { get; set; }
    /// <summary>
    /// The score fields and the discount percent are decimals, so they can hold fractions.
    /// </summary>
    public decimal ScoresNeeded { get; set; }
    public decimal DiscountPercent { get; set; }
    public bool Enabled { get; set; }
    public decimal MinScore { get; set; }
    public decimal MaxScore { get; set; }
    public int CouponCount { get; set; }
}
