namespace VelraNo.Application.DTOs.Requests.Doctor;

/// <summary>
/// A doctor sent again with its changes; the armed forces credentials travel under the ArmedForces* names.
/// </summary>
public class DoctorForEditDto : DoctorForCreateDto
{
    public int Id { get; set; }
    public string ArmedForcesUsername { get; set; }
    public string ArmedForcesPassword { get; set; }
}
