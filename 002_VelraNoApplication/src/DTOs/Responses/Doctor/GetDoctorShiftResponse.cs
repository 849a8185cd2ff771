namespace VelraNo.Application.DTOs.Responses.Doctor;

public class GetDoctorShiftResponse
{
}
