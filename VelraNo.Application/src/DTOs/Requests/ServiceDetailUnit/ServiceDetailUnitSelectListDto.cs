/*
 * A service unit's id and name for a select list.
 */
namespace VelraNo.Application.DTOs.Requests.ServiceDetailUnit;

public class ServiceDetailUnitSelectListDto
{
    public int Id { get; set; }
    public string Name { get; set; }
}
