/*
 * A state with its optional organization's id and name.
 */
namespace VelraNo.Application.DTOs.Responses;

public class StateListForResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int? OrganizationId { get; set; }
    public string OrganizationName { get; set; }
}
