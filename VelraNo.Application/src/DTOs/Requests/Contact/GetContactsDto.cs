/*
 * Filters contacts by office, clinic, name or custom id.
 */
namespace VelraNo.Application.DTOs.Requests.Contact;

public class GetContactsDto
{
    public int? OfficeId { get; set; }
    public int? ClinicId { get; set; }
    public string Name { get; set; }
    public int? CustomId { get; set; }
}
