/*
 * A new administrative cost: an optional title, a comment and the owning clinic or office.
 */
namespace VelraNo.Application.DTOs.Requests.AdministrativeCost;

public class AddAdministrativeCostDto
{
    public string? Title { get; set; }
    public string Comment { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
}
