/*
 * Page number and page size for listing awareness methods.
 */
namespace VelraNo.Application.DTOs.Requests.AwarenessMethods;

public class GetAwarenessRequestParams
{
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
