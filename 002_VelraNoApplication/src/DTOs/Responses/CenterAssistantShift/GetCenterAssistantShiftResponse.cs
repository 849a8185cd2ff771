namespace VelraNo.Application.DTOs.Responses.CenterAssistantShift;

/// <summary>
/// The CenterAssistantShift's own columns, matched by name.
/// </summary>
public class GetCenterAssistantShiftResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int DepartmentId { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
}
