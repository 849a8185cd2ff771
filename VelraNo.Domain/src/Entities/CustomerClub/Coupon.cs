/*
 * Coupon issued to one patient under a coupon setting in an office or clinic, holding its code,
 * discount percent, score used and flags for SMS sent and spent.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities.CustomerClub;

public class Coupon : BaseCenterEntity
{
    public int CouponSettingId { get; set; }
    public int PatientId { get; set; }
    public string Code { get; set; }
    public decimal DiscountPercent { get; set; }
    public bool IsSmsSend { get; set; }
    public bool IsSpent { get; set; }
    public decimal UsedScore { get; set; }
    public CouponSetting CouponSetting { get; set; }
    public Patient Patient { get; set; }
}
