namespace VelraNo.Application.DTOs.Requests.Doctor;

public class UpdateDoctorDto
{
    public global::VelraNo.Domain.Entities.Doctor Doctor { get; set; }
    public string? User { get; set; }
}
