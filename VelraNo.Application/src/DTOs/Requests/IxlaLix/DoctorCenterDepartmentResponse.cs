namespace VelraNo.Application.DTOs.Requests.IxlaLix;

/// <summary>
/// A department of a center where a doctor can be booked; DoctorServices stays empty when the
/// department qualified by its free times only.
/// </summary>
public class DoctorCenterDepartmentResponse
{
    public string CenterName { get; set; }
    public int CenterCode { get; set; }
    public string DepartmentName { get; set; }
    public int DepartmentCode { get; set; }
    public List<DoctorServiceDto> DoctorServices { get; set; } = [];
}
