using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Responses.Attendance;

/// <summary>
/// One shift of the current user, as the attendance row holds it.
/// </summary>
public class GetUserAttendanceResponse
{
    public int Id { get; set; }
    public AppUserType UserType { get; set; }
    public DateTime StartDateTime { get; set; }
    public DateTime? EndDateTime { get; set; }
    public int? ShiftTimeId { get; set; }
    public int[] DoctorIds { get; set; }
    public int[] AssistantIds { get; set; }
    public DateTime CreateDate { get; set; }
}
