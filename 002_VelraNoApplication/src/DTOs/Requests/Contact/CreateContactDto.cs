namespace VelraNo.Application.DTOs.Requests.Contact;

public class CreateContactDto
{
    public int? GroupId { get; set; }
}
