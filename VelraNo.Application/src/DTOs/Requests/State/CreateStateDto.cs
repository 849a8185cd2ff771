/*
 * A new state with its name under an organization.
 */
namespace VelraNo.Application.DTOs.Requests.State;

public class CreateStateDto
{
    public int OrganizationId { get; set; }
    public string Name { get; set; }
}
