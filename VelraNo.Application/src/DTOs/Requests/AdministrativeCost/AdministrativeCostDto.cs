/*
 * An administrative cost with its Id, optional title, comment and owning clinic or office ids.
 */
namespace VelraNo.Application.DTOs.Requests.AdministrativeCost;

public class AdministrativeCostDto
{
    public int Id { get; set; }
    public string? Title { get; set; }
    public string Comment { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
}
