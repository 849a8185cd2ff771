namespace VelraNo.Application.DTOs.Requests.Contact;

public class EditContactDto
{
    public int Id { get; set; }
}
