/*
 * Request linking a doctor to a department, with a technical assistant flag.
 */
namespace VelraNo.Application.DTOs.Requests.DoctorDepartment;

public class CreateDoctorDepartmentDto
{
    public int DoctorId { get; set; }
    public int DepartmentId { get; set; }
    public bool TechnicalAssistant { get; set; }
}
