/*
 * New name, phones, address and group for the contact with this Id.
 */
namespace VelraNo.Application.DTOs.Requests.Contact;

public class EditContactDto
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Mobile { get; set; }
    public string HomePhone { get; set; }
    public string Address { get; set; }
    public int GroupId { get; set; }
}
