namespace VelraNo.Application.DTOs.Requests.CenterDoctorShift;

public class GetDoctorShiftRequest
{
}
