/*
 * Inherits Name and DepartmentId from the create DTO and adds the group's Id.
 */
namespace VelraNo.Application.DTOs.Requests.ReceptionServiceGroup;

public class UpdateReceptionServiceGroupDto : CreateReceptionServiceGroupDto
{
    public int Id { get; set; }
}
