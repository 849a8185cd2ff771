using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.DoctorDepartment;

/// <summary>
/// Links a doctor to a department; the department's type comes flattened from Department.
/// </summary>
public class GetDoctorDepartmentDto
{
    public int Id { get; set; }
    public int DoctorId { get; set; }
    public int DepartmentId { get; set; }
    public string DepartmentName { get; set; }
    public bool IsDelete { get; set; }
    public DepartmentType DepartmentType { get; set; }
    public bool TechnicalAssistant { get; set; }
    public int? DefaultRoomId { get; set; }
}
