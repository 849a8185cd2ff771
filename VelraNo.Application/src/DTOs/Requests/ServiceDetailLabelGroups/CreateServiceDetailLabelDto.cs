/*
 * Creates a service label from its name alone.
 */
namespace VelraNo.Application.DTOs.Requests.ServiceDetailLabelGroups;

public class CreateServiceDetailLabelDto
{
    public string Name { get; set; }
}
