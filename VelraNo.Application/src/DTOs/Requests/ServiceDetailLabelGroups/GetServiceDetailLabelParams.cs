/*
 * Page number and page size for listing service labels.
 */
namespace VelraNo.Application.DTOs.Requests.ServiceDetailLabelGroups;

public class GetServiceDetailLabelParams
{
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
