/*
 * Names the one service device whose free times are asked for.
 */
namespace VelraNo.Application.DTOs.Requests.ServiceDevice;

public class GetServiceDeviceFreeTimesParams
{
    public int ServiceDeviceId { get; set; }
}
