/*
 * Picks an organization by Id and sets its Name and an optional KPrice.
 */
namespace VelraNo.Application.DTOs.Requests.Organiaztion;

public class EditOrganizationDto
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int? KPrice { get; set; }
}
