/*
 * Carries a new coupon setting: a required title of at most 200 characters, plus numeric fields
 * for needed scores, discount percent, score range and coupon count that have no validation
 * attributes.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.CouponSettings;
public class CreateCouponSettingRequest
{
    [Required(ErrorMessage = "وارد کردن عنوان الزامی می باشد"), MaxLength(200, ErrorMessage = "عنوان نمی تواند بیشتر از 200 کاراکتر باشد")]
    public string Title { get; set; }
    public decimal ScoresNeeded { get; set; }
    public decimal DiscountPercent { get; set; }
    public decimal MinScore { get; set; }
    public decimal MaxScore { get; set; }
    public int CouponCount { get; set; }
}
