namespace VelraNo.Application.DTOs.Requests.Doctor;

public class CopyDoctorServiceDto
{
}
