namespace VelraNo.Application.DTOs.Requests.DoctorDepartment;

public class GetDoctorDepartmentDto
{
}
