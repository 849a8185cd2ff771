namespace VelraNo.Application.DTOs.Requests.CouponSettings;

/// <summary>
/// Every field of the create request, plus the Id of the setting to change.
/// </summary>
public class UpdateCouponSettingRequest : CreateCouponSettingRequest
{
    public int Id { get; set; }
}
