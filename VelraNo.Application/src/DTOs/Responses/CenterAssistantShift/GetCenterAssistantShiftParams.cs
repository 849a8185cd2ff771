/*
 * Filters assistant shifts by one department and a StartDate to EndDate span.
 */
namespace VelraNo.Application.DTOs.Responses.CenterAssistantShift;

public class GetCenterAssistantShiftParams
{
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public int DepartmentId { get; set; }
}
