namespace VelraNo.Application.DTOs.Responses.ReserveTimes;

/// <summary>
/// A doctor found by the online reserve search, with the name and expertise it was searched by.
/// </summary>
public class OnlineReserveTimeDoctorListResponse
{
    public int Id { get; set; }
    public string UserFirstName { get; set; }
    public string UserLastName { get; set; }
    public int ExpertiseId { get; set; }
    public string ExpertiseTitle { get; set; }
    public string MedicalSystemCode { get; set; }
    public string? Bio { get; set; }
}
