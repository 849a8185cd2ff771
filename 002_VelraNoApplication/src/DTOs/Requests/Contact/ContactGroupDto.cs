namespace VelraNo.Application.DTOs.Requests.Contact;

public class ContactGroupDto
{
    public int Id { get; set; }
}
