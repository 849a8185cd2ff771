namespace VelraNo.Application.DTOs.Requests.ServiceDetailGroup;

public class CreateServiceDetailGroupDto
{
    public int? ParentId { get; set; }
}
