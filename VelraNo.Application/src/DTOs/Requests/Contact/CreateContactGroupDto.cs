/*
 * A new contact group's title for a clinic or an office.
 */
namespace VelraNo.Application.DTOs.Requests.Contact;

public class CreateContactGroupDto
{
    public string Title { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
}
