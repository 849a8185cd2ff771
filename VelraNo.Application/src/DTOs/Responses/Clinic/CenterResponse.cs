using VelraNo.Application.DTOs.Requests.Departmetns;

namespace VelraNo.Application.DTOs.Responses.Clinic;

/// <summary>
/// A clinic or an office the user works in, with its departments.
/// </summary>
public class CenterResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
    public bool IsClinic { get; set; }
    public bool IsOffice => !IsClinic;
    public List<GetDepartmentResponse> Departments { get; set; }
}
