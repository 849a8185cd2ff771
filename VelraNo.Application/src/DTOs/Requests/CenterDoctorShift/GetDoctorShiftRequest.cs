namespace VelraNo.Application.DTOs.Requests.CenterDoctorShift;

/// <summary>
/// A doctor's shift ranges in a department from one day up to another, both days included.
/// </summary>
public class GetDoctorShiftRequest
{
    public int DepartmentId { get; set; }
    public DateTime From { get; set; }
    public DateTime UpTo { get; set; }
    public int DoctorId { get; set; }
}
