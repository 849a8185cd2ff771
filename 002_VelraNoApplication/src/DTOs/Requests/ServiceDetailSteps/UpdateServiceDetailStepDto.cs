namespace VelraNo.Application.DTOs.Requests.ServiceDetailSteps;

public class UpdateServiceDetailStepDto
{
    public int Id { get; set; }
}
