namespace VelraNo.Application.DTOs.Requests.CenterService;

public class UpdateCenterServicePriceSettingDto
{
    public int ServiceDetailId { get; set; }
}
