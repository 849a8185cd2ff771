namespace VelraNo.Application.DTOs.Responses.Doctor;

/// <summary>
/// A doctor the signed-in user may work for, as login lists them, with the user and expertise the
/// login loads; the list keeps one entry per Id.
/// </summary>
public class DoctorDto
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public string UserFirstName { get; set; }
    public string UserLastName { get; set; }
    public string MedicalSystemCode { get; set; }
    public int ExpertiseId { get; set; }
    public string ExpertiseTitle { get; set; }
    public string DoctorColor { get; set; }
}
