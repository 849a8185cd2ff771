namespace FileStore.API.Shared.Models;

/// <summary>
/// One page of items with its paging, in the List and Pagination shape VelraNo reads.
/// </summary>
public class PagedList<T>(IEnumerable<T> list, PaginationParams pagination)
{
    public List<T> List { get; } = list.ToList();
    public PaginationParams Pagination { get; } = pagination;
}
