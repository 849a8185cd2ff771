/*
 * Starts attendance for the given doctors and assistants, with an optional shift time.
 */
namespace VelraNo.Application.DTOs.Requests.Attendance;

public class StartAttendanceRequestDto
{
    public int? ShiftTimeId { get; set; }
    public int[] DoctorIds { get; set; }
    public int[] AssistantIds { get; set; }
}
