namespace VelraNo.Application.DTOs.Requests.OnlineReserveTime;

/// <summary>
/// The first free reserve time of a doctor in a center: its day, time and shift.
/// </summary>
public class FirstFreeTime
{
    public DateOnly Date { get; set; }
    public TimeSpan Time { get; set; }
    public int? ShiftId { get; set; }
}
