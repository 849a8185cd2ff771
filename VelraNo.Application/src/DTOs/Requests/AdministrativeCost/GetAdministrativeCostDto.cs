/*
 * Filter of administrative costs by clinic or office and by name.
 */
namespace VelraNo.Application.DTOs.Requests.AdministrativeCost;

public class GetAdministrativeCostDto
{
    public int? OfficeId { get; set; }
    public int? ClinicId { get; set; }
    public string Name { get; set; }
}
