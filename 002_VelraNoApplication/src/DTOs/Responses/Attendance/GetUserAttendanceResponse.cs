namespace VelraNo.Application.DTOs.Responses.Attendance;

public class GetUserAttendanceResponse
{
}
