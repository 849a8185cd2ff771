/*
 * A contact group of a clinic or an office, with its title.
 */
namespace VelraNo.Application.DTOs.Requests.Contact;

public class ContactGroupDto
{
    public int Id { get; set; }
    public string Title { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
}
