namespace VelraNo.Application.DTOs.Requests.ReceptionServiceGroup;

public class UpdateReceptionServiceGroupDto
{
    public int Id { get; set; }
}
