namespace VelraNo.Application.DTOs.Requests.OnlineReserveTime;

public class OnlineReserveTimeSendConfirmationSmsDto
{
    public string Mobile { get; set; }
    public string CenterType { get; set; }
    public int CenterId { get; set; }
}
