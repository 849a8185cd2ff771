/*
 * Sets an assistant's department and personnel number.
 */
namespace VelraNo.Application.DTOs.Requests.AssistantDepartment;

public class UpdateAssistantDepartmentDto
{
    public int AssistantId { get; set; }
    public int DepartmentId { get; set; }
    public string PersonnelNumber { get; set; }
}
