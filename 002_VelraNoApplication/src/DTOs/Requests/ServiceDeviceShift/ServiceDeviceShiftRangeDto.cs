namespace VelraNo.Application.DTOs.Requests.ServiceDeviceShift;

public class ServiceDeviceShiftRangeDto
{
}
