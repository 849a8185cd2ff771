/*
 * New title and comment for the administrative cost with this Id.
 */
namespace VelraNo.Application.DTOs.Requests.AdministrativeCost;

public class EditAdministrativeCostDto
{
    public int Id { get; set; }
    public string? Title { get; set; }
    public string Comment { get; set; }
}
