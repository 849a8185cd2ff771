/*
 * Renames the service unit with the given Id.
 */
namespace VelraNo.Application.DTOs.Requests.ServiceDetailUnit;

public class UpdateServiceDetailUnitDto
{
    public int Id { get; set; }
    public string Name { get; set; }
}
