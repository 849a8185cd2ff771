/*
 * A service's settings: its name, an optional national code, whether it may be discounted and a
 * decimal score.
 */
namespace VelraNo.Application.DTOs.Requests.ServiceDetailSetting;

public class GetServiceDetailSettingResponse
{
    public int ServiceDetailId { get; set; }
    public string ServiceName { get; set; }
    public string? NationalCode { get; set; }
    public bool IsDiscountable { get; set; }
    public decimal Score { get; set; }
}
