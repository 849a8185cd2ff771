/*
 * Page number and size for listing coupon settings.
 */
namespace VelraNo.Application.DTOs.Requests.CouponSettings;

public class GetCouponSettingRequest
{
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
