namespace VelraNo.Application.DTOs.Responses.Doctor;

/// <summary>
/// A doctor the signed-in user may work for, as login lists them; the list keeps one entry per Id.
/// </summary>
public class DoctorDto
{
    public int Id { get; set; }
}
