namespace VelraNo.Application.DTOs.Requests.CouponSettings;

public class GetCouponSettingResponse
{
}
