namespace VelraNo.Application.DTOs.Requests.ServiceDetailGroup;

public class UpdateServiceDetailGroupDto
{
    public int Id { get; set; }
}
