/*
 * Filters contact groups by office, clinic or name.
 */
namespace VelraNo.Application.DTOs.Requests.Contact;

public class GetContactGroupsDto
{
    public int? OfficeId { get; set; }
    public int? ClinicId { get; set; }
    public string Name { get; set; }
}
