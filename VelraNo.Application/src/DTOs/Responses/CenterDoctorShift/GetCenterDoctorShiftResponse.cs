/*
 * Shapes a doctor shift as a tree of shift, ranges and doctors. Both collections start as empty
 * lists through collection expressions, so they are not null unless a caller sets them so.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Responses.CenterDoctorShift;

/// <summary>
/// A doctor shift over StartDate..EndDate with its dated ranges and the doctors of each range.
/// </summary>
public class GetCenterDoctorShiftResponse
{
    public int Id { get; set; }
    public int DepartmentId { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public List<GetCenterDoctorShiftRangeResponse> Ranges { get; set; } = [];
}

/// <summary>
/// One time slot on Date; unlike the assistant and secretary ranges, it has no ShiftTypeName.
/// </summary>
public class GetCenterDoctorShiftRangeResponse
{
    public int Id { get; set; }
    public DateTime Date { get; set; }
    public TimeSpan StartTime { get; set; }
    public TimeSpan EndTime { get; set; }
    public ShiftType ShiftType { get; set; }
    /// <summary>
    /// Nullable; null when the range sets no spacing between appointments.
    /// </summary>
    public TimeSpan? TimeBetweenTwoAppointments { get; set; }
    public List<GetCenterDoctorShiftRangePersonResponse> Persons { get; set; } = [];
}

/// <summary>
/// Carries only the doctor's id and name, with no entry Id of its own.
/// </summary>
public class GetCenterDoctorShiftRangePersonResponse
{
    public int DoctorId { get; set; }
    public string DoctorFullName { get; set; }
}
