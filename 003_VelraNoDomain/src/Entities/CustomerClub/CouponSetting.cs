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
}
