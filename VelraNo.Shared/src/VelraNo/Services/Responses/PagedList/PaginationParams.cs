namespace VelraNo.Services.Responses.PagedList;

/// <summary>
/// The paging of one PagedList page; TotalCount and TotalPages stay zero when nothing was counted.
/// </summary>
public class PaginationParams
{
    public int PageNumber { get; set; }
    public int? PageSize { get; set; }
    public int TotalCount { get; set; }
    public int TotalPages { get; set; }
}
