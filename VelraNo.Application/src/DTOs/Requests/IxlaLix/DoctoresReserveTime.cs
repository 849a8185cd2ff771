namespace VelraNo.Application.DTOs.Requests.IxlaLix;

/// <summary>
/// One reception hour of a center: the time of one of its active reserve times.
/// </summary>
public class DoctoresReserveTime
{
    public TimeSpan? Time { get; set; }
}
