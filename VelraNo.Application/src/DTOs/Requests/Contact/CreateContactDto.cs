/*
 * A new contact's name, mobile, home phone and address, in an optional group.
 */
namespace VelraNo.Application.DTOs.Requests.Contact;

public class CreateContactDto
{
    public int? GroupId { get; set; }
    public string Name { get; set; }
    public string Mobile { get; set; }
    public string HomePhone { get; set; }
    public string Address { get; set; }
}
