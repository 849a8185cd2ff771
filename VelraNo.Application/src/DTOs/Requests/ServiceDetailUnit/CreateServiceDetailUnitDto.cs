/*
 * Creates a service unit from its name alone.
 */
namespace VelraNo.Application.DTOs.Requests.ServiceDetailUnit;

public class CreateServiceDetailUnitDto
{
    public string Name { get; set; }
}
