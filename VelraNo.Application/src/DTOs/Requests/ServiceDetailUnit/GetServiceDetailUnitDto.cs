/*
 * A service unit's id, name and deleted flag.
 */
namespace VelraNo.Application.DTOs.Requests.ServiceDetailUnit;

public class GetServiceDetailUnitDto
{
    public int Id { get; set; }
    public string Name { get; set; }
    public bool IsDelete { get; set; }
}
