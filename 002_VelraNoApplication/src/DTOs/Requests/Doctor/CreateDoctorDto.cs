using VelraNo.Application.DTOs.Requests.User;

namespace VelraNo.Application.DTOs.Requests.Doctor;

public class CreateDoctorDto
{
    public int? ClinicId { get; set; }
    public UserForCreateDto User { get; set; }
    public global::VelraNo.Domain.Entities.Doctor Doctor { get; set; }
    public int DepartmentId { get; set; }
}
