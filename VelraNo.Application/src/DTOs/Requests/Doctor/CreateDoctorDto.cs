/*
 * A new doctor: the user account, the doctor details, and an optional clinic and department.
 */
using VelraNo.Application.DTOs.Requests.User;

namespace VelraNo.Application.DTOs.Requests.Doctor;

public class CreateDoctorDto
{
    public int? ClinicId { get; set; }
    public UserForCreateDto User { get; set; }
    public DoctorForCreateDto Doctor { get; set; }
    public int? DepartmentId { get; set; }
}
