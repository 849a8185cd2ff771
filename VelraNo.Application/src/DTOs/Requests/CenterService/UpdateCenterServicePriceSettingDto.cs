/*
 * Optional maximum discount, increasable and deductible amounts for one service detail's price.
 */
namespace VelraNo.Application.DTOs.Requests.CenterService;

public class UpdateCenterServicePriceSettingDto
{
    public int ServiceDetailId { get; set; }
    public long? MaxDiscountAmount { get; set; }
    public long? IncreasableAmount { get; set; }
    public long? DeductibleAmount { get; set; }
}
