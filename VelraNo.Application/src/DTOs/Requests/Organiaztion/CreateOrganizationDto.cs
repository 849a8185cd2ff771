/*
 * A new organization needs only its Name.
 */
namespace VelraNo.Application.DTOs.Requests.Organiaztion;

public class CreateOrganizationDto
{
    public string Name { get; set; }
}
