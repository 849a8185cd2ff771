namespace VelraNo.Application.DTOs.Responses.CenterServiceReserveTime;

/// <summary>
/// One day of a center service's reserve times: its date and day name as shown, and the times.
/// </summary>
public class CenterServiceReserveTimeDay
{
    public string Date { get; set; }
    public string Day { get; set; }
    public List<CenterServiceReserveTimeDetailResponse> ReserveTimes { get; set; } = [];
}
