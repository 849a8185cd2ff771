/*
 * Pairs a service detail id with its title for a selection list.
 */
namespace VelraNo.Application.DTOs.Responses.CenterService;

public class CenterServiceDetailSelectListResponse
{
    public int ServiceDetailId { get; set; }
    public string Title { get; set; }
}
