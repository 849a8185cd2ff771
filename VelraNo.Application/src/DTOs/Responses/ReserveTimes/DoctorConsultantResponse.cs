namespace VelraNo.Application.DTOs.Responses.ReserveTimes;

/// <summary>
/// The online consultation of a doctor: its fee.
/// </summary>
public class DoctorConsultantResponse
{
    public long? ServiceCost { get; set; }
}
