namespace VelraNo.Application.DTOs.Responses.CenterDoctorShift;

public class GetCenterDoctorShiftResponse
{
}
