/*
 * The mobile number to text and the center, given by type and id.
 */
namespace VelraNo.Application.DTOs.Requests.OnlineReserveTime;

public class OnlineReserveTimeSendConfirmationSmsDto
{
    public string Mobile { get; set; }
    public CenterType CenterType { get; set; }
    public int CenterId { get; set; }
}
