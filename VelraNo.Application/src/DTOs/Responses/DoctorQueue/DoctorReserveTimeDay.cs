namespace VelraNo.Application.DTOs.Responses.DoctorQueue;

/// <summary>
/// One day of a doctor's reserve times: its date, its cap of bookings and its slots.
/// </summary>
public class DoctorReserveTimeDay
{
    public DateTime Date { get; set; }
    public int? MaxReserveForDay { get; set; }
    public List<CreateDoctorQueueResponse> ReserveTimes { get; set; } = [];
}
