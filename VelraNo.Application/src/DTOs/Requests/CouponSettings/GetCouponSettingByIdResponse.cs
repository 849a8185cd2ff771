/*
 * Holds one coupon setting with its Id and the same title, score, discount and count fields as the
 * create request.
 */
namespace VelraNo.Application.DTOs.Requests.CouponSettings;
public class GetCouponSettingByIdResponse
{
    public int Id { get; set; }
    public string Title { get; set; }
    public decimal ScoresNeeded { get; set; }
    public decimal DiscountPercent { get; set; }
    public decimal MinScore { get; set; }
    public decimal MaxScore { get; set; }
    public int CouponCount { get; set; }
}
