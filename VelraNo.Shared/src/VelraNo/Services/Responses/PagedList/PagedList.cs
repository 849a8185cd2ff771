using System.Collections.Generic;
using System.Linq;

namespace VelraNo.Services.Responses.PagedList;

/// <summary>
/// One page of items with its paging; ExtraData carries whatever summary a report adds to the
/// page.
/// </summary>
public class PagedList<T>
{
    public PagedList()
    {
    }

    /// <summary>
    /// Builds the paging from the page asked for and the total count; 23 items at 10 a page give
    /// 3 pages.
    /// </summary>
    public PagedList(IEnumerable<T> items, int pageNumber, int pageSize, int totalCount)
    {
        List = items.ToList();
        Pagination = new PaginationParams
        {
            PageNumber = pageNumber,
            PageSize = pageSize,
            TotalCount = totalCount,
            TotalPages = pageSize > 0 ? (totalCount + pageSize - 1) / pageSize : 0
        };
    }

    public List<T> List { get; set; }

    public PaginationParams Pagination { get; set; }

    public object ExtraData { get; set; }

    /// <summary>
    /// A page with no items and no pages, for a request that matched nothing.
    /// </summary>
    public static PagedList<T> Empty(object request) => new([], 1, 0, 0);
}
