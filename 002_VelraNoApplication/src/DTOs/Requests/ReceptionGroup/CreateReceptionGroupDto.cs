namespace VelraNo.Application.DTOs.Requests.ReceptionGroup;

public class CreateReceptionGroupDto
{
}
