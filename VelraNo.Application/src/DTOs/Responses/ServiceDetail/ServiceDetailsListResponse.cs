/*
 * An id and title pair for a service detail list.
 */
namespace VelraNo.Application.DTOs.Responses.ServiceDetail;

public class ServiceDetailsListResponse
{
    public int Id { get; set; }
    public string Title { get; set; }
}
