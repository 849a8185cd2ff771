namespace VelraNo.Application.DTOs.Responses.Doctor;

/// <summary>
/// How a doctor's work is counted: by membership, by completed services or by shifts.
/// </summary>
public class DoctorWorkedTypeDto
{
    public bool IsMembershipType { get; set; }
    public bool IsCompletedServices { get; set; }
    public bool IsShift { get; set; }
}
