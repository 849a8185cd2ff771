namespace VelraNo.Application.DTOs.Responses.ReserveTimes;

/// <summary>
/// A doctor of the online reserve list, with the online consultation fee when the center set one.
/// </summary>
public class OnlineReserveTimeDoctorListWithPaginationResponse
{
    public int Id { get; set; }
    public int ExpertiseId { get; set; }
    public string ExpertiseTitle { get; set; }
    public string UserFirstName { get; set; }
    public string UserLastName { get; set; }
    public string MedicalSystemCode { get; set; }
    public DoctorConsultantResponse OnlineConsultant { get; set; }
}
