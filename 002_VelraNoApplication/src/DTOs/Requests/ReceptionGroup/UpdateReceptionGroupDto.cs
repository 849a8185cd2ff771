namespace VelraNo.Application.DTOs.Requests.ReceptionGroup;

public class UpdateReceptionGroupDto
{
    public int Id { get; set; }
}
