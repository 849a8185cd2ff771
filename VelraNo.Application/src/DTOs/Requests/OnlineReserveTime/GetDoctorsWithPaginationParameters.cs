/*
 * Doctor search text and an optional city name, with page number and page size.
 */
namespace VelraNo.Application.DTOs.Requests.OnlineReserveTime;

public class GetDoctorsWithPaginationParameters
{
    public string SearchParameter { get; set; }
    public string? CityName { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
