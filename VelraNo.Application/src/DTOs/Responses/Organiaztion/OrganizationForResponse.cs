/*
 * Carries an organization's id, name and an optional KPrice value.
 */
namespace VelraNo.Application.DTOs.Responses.Organiaztion;

public class OrganizationForResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int? KPrice { get; set; }
}
