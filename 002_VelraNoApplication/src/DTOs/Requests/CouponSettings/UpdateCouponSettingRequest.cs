namespace VelraNo.Application.DTOs.Requests.CouponSettings;

public class UpdateCouponSettingRequest
{
    public int Id { get; set; }
}
