namespace VelraNo.Application.DTOs.Requests.CenterServiceShift;

/// <summary>
/// One range of a service shift: a day, its hours, the shift type and the services given in it.
/// </summary>
public class CenterServiceShiftRangeDto
{
    public DateTime Date { get; set; }
    public TimeSpan StartTime { get; set; }
    public TimeSpan EndTime { get; set; }
    public ShiftType ShiftType { get; set; }
    public List<CenterServiceShiftRangeServiceDto> Services { get; set; } = [];
}

/// <summary>
/// A service detail of a range, with the device it is given on, if any.
/// </summary>
public class CenterServiceShiftRangeServiceDto
{
    public int ServiceDetailId { get; set; }
    public int? ServiceDeviceId { get; set; }
}
