/*
 * Carries only the group Id and a new Name, with the same 100-character limit as on create.
 */
namespace VelraNo.Application.DTOs.Requests.PrescribeGroup;

public class UpdatePrescribeGroupDto
{
    public int Id { get; set; }
    [MaxLength(100)]
    public string Name { get; set; }
}
