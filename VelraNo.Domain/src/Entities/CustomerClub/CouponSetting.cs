using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities.CustomerClub;

/// <summary>
/// Club rule for one center: how many scores a coupon costs and what discount it gives.
/// </summary>
public class CouponSetting : BaseCenterEntity
{
    [Required]
    [MaxLength(200)]
    public string Title { get; set; }

    public decimal ScoresNeeded { get; set; }

    public decimal DiscountPercent { get; set; }

    /// <summary>
    /// A coupon is issued when a patient's unspent score lies between MinScore and MaxScore;
    /// CouponCount coupons each time.
    /// </summary>
    public bool Enabled { get; set; }
    public decimal MinScore { get; set; }
    public decimal MaxScore { get; set; }
    public int CouponCount { get; set; }
}
