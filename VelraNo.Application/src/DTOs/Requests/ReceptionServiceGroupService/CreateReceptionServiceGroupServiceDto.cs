/*
 * Assigns the service details listed in ServiceDetailIds to the group given by GroupId.
 */
namespace VelraNo.Application.DTOs.Requests.ReceptionServiceGroupService;

public class CreateReceptionServiceGroupServiceDto
{
    public int GroupId { get; set; }
    public List<int> ServiceDetailIds { get; set; }
}
