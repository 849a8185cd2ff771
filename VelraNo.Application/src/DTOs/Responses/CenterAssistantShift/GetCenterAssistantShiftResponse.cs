/*
 * Shapes an assistant shift as a three-level tree: the shift spans StartDate to EndDate, it holds
 * dated ranges, and each range holds the assistants assigned to it. Both list levels start as
 * empty lists, so a shift or range without children has an empty list unless a caller replaces it.
 */
using VelraNo.Application.Extensions;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Responses.CenterAssistantShift;

/// <summary>
/// The CenterAssistantShift's own columns, matched by name, with its dated ranges and the
/// assistants of each range.
/// </summary>
public class GetCenterAssistantShiftResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int DepartmentId { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public List<GetCenterAssistantShiftRangeResponse> Ranges { get; set; } = new();
}

/// <summary>
/// One time slot of the shift on Date, from StartTime to EndTime.
/// </summary>
public class GetCenterAssistantShiftRangeResponse
{
    public int Id { get; set; }
    public DateTime Date { get; set; }
    public TimeSpan StartTime { get; set; }
    public TimeSpan EndTime { get; set; }
    public ShiftType ShiftType { get; set; }
    /// <summary>
    /// Computed from ShiftType through GetDisplayName on every read; it has no setter and is not
    /// stored.
    /// </summary>
    public string ShiftTypeName => ShiftType.GetDisplayName();
    public List<GetCenterAssistantShiftRangePersonResponse> Persons { get; set; } = new();
}

/// <summary>
/// Id identifies this entry and is kept apart from AssistantId.
/// </summary>
public class GetCenterAssistantShiftRangePersonResponse
{
    public int Id { get; set; }
    public int AssistantId { get; set; }
    public string AssistantFullName { get; set; }
}
