/*
 * Holds a new reception service group's name and an optional, nullable department.
 */
namespace VelraNo.Application.DTOs.Requests.ReceptionServiceGroup;

public class CreateReceptionServiceGroupDto
{
    public string Name { get; set; }
    public int? DepartmentId { get; set; }
}
