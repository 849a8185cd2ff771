/*
 * Id, name and order of a service group for a select list.
 */
namespace VelraNo.Application.DTOs.Requests.ServiceDetailGroup;

public class GetServiceDetailGroupSelectList
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int Order { get; set; }
}
