/*
 * Page number and size plus totals; TotalCount is a decimal and TotalPages an int.
 */
namespace VelraNo.Application.DTOs.Requests.Report;

public class PaginationParams
{
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
    public decimal TotalCount { get; set; }
    public int TotalPages { get; set; }
}
