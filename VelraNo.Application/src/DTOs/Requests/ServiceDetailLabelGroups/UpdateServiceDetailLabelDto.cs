/*
 * Renames the service label with the given Id.
 */
namespace VelraNo.Application.DTOs.Requests.ServiceDetailLabelGroups;

public class UpdateServiceDetailLabelDto
{
    public int Id { get; set; }
    public string Name { get; set; }
}
