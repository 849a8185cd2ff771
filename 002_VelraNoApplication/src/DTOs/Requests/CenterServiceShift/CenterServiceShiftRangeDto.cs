namespace VelraNo.Application.DTOs.Requests.CenterServiceShift;

/// <summary>
/// One range of a service shift: a day, its hours and the shift type.
/// </summary>
public class CenterServiceShiftRangeDto
{
    public DateTime Date { get; set; }
    public TimeSpan StartTime { get; set; }
    public TimeSpan EndTime { get; set; }
    public ShiftType ShiftType { get; set; }
}
