namespace VelraNo.Application.DTOs.Requests.Contact;

public class ContactDto
{
}
