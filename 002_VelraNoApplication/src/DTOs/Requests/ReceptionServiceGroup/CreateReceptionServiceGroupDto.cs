namespace VelraNo.Application.DTOs.Requests.ReceptionServiceGroup;

public class CreateReceptionServiceGroupDto
{
    public int? DepartmentId { get; set; }
}
