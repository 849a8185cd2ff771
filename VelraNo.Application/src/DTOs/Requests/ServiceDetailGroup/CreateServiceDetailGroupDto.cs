/*
 * A new service group with a name, short name and Order; ParentId is null for a group with no
 * parent.
 */
namespace VelraNo.Application.DTOs.Requests.ServiceDetailGroup;

public class CreateServiceDetailGroupDto
{
    public int? ParentId { get; set; }
    public string Name { get; set; }
    public string ShortName { get; set; }
    public int Order { get; set; }
}
