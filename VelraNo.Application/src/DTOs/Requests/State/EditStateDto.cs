/*
 * Renames the state with the given Id under its organization.
 */
namespace VelraNo.Application.DTOs.Requests.State;

public class EditStateDto
{
    public int OrganizationId { get; set; }
    public int Id { get; set; }
    public string Name { get; set; }
}
