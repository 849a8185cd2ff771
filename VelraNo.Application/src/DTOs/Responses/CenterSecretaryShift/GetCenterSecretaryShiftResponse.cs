/*
 * Shapes a secretary shift as a tree of shift, dated ranges and the secretaries in each range.
 * Both lists start empty through new(), so they are never null unless a caller sets them so.
 */
using VelraNo.Application.Extensions;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Responses.CenterSecretaryShift;

/// <summary>
/// A department's secretary shift over StartDate..EndDate, with its dated ranges and the
/// secretaries of each range.
/// </summary>
public class GetCenterSecretaryShiftResponse
{
    public int Id { get; set; }
    public int DepartmentId { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public List<GetCenterSecretaryShiftRangeResponse> Ranges { get; set; } = new();
}

/// <summary>
/// One time slot of the shift on Date, from StartTime to EndTime.
/// </summary>
public class GetCenterSecretaryShiftRangeResponse
{
    public int Id { get; set; }
    public DateTime Date { get; set; }
    public TimeSpan StartTime { get; set; }
    public TimeSpan EndTime { get; set; }
    public ShiftType ShiftType { get; set; }
    /// <summary>
    /// Computed from ShiftType through GetDisplayName on each read; read-only and never stored.
    /// </summary>
    public string ShiftTypeName => ShiftType.GetDisplayName();
    public List<GetCenterSecretaryShiftRangePersonResponse> Persons { get; set; } = new();
}

/// <summary>
/// Id identifies this entry and is separate from SecretaryId.
/// </summary>
public class GetCenterSecretaryShiftRangePersonResponse
{
    public int Id { get; set; }
    public int SecretaryId { get; set; }
    public string SecretaryFullName { get; set; }
}
