namespace VelraNo.Application.DTOs.Requests.CenterService;

public class UpdateCenterServiceDto
{
    public int Id { get; set; }
}
