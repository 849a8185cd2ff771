namespace VelraNo.Application.DTOs.Requests.ServiceDeviceShift;

/// <summary>
/// One range of a device shift: a day, its start and end times, the kind of shift and the devices
/// that work in it.
/// </summary>
public class ServiceDeviceShiftRangeDto
{
    public DateTime Date { get; set; }
    public TimeSpan StartTime { get; set; }
    public TimeSpan EndTime { get; set; }
    public ShiftType ShiftType { get; set; }
    public List<ServiceDeviceShiftRangeDeviceDto> Devices { get; set; } = [];
}

public class ServiceDeviceShiftRangeDeviceDto
{
    public int ServiceDeviceId { get; set; }
}
