/*
 * Query for one assistant's shifts in a department, between the From and UpTo dates.
 */
namespace VelraNo.Application.DTOs.Requests.CenterAssistantShift;

public class GetAssistantShiftRequest
{
    public int DepartmentId { get; set; }
    public DateTime From { get; set; }
    public DateTime UpTo { get; set; }
    public int AssistantId { get; set; }
}
