/*
 * One service of a group: its row id, its service detail id and name, and its deleted flag.
 */
namespace VelraNo.Application.DTOs.Requests.ReceptionServiceGroupService;

public class GetReceptionServiceGroupServiceDto
{
    public int Id { get; set; }
    public int ServiceDetailId { get; set; }
    public string ServiceDetailName { get; set; }
    public bool IsDelete { get; set; }
}
