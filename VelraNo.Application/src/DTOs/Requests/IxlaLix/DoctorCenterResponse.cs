namespace VelraNo.Application.DTOs.Requests.IxlaLix;

/// <summary>
/// A center where a doctor can be booked, with the departments of it that qualify.
/// </summary>
public class DoctorCenterResponse
{
    public string CenterName { get; set; }
    public int CenterCode { get; set; }
    public List<DoctorCenterDepartmentResponse> Services { get; set; } = [];
}
