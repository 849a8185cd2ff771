/*
 * A stored contact with its mobile, home phone, address and custom id. It also carries the group
 * it sits in and that group's title.
 */
namespace VelraNo.Application.DTOs.Requests.Contact;

public class ContactDto
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Mobile { get; set; }
    public string HomePhone { get; set; }
    public string Address { get; set; }
    public int? CustomId { get; set; }
    public int GroupId { get; set; }
    public string GroupTitle { get; set; }
}
