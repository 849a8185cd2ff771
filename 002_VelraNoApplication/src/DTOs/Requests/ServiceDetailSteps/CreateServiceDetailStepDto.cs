namespace VelraNo.Application.DTOs.Requests.ServiceDetailSteps;

public class CreateServiceDetailStepDto
{
    public int ServiceDetailId { get; set; }
}
