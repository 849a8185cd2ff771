/*
 * A named step of a service, placed by its Order.
 */
namespace VelraNo.Application.DTOs.Requests.ServiceDetailSteps;

public class CreateServiceDetailStepDto
{
    public int ServiceDetailId { get; set; }
    public string Name { get; set; }
    public int Order { get; set; }
}
