using AutoMapper;
using AutoMapper.QueryableExtensions;
using IConfigurationProvider = AutoMapper.IConfigurationProvider;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Extensions;

/// <summary>
/// One page of a query or a list as a PagedList. Pages count from 1 (a smaller number reads as 1);
/// a page size that is missing or not positive puts every row on the one page. TotalCount counts
/// the rows before paging.
/// </summary>
public static class PagedListExtensions
{
    /// <summary>
    /// Counts the query, then reads only the asked page, projected in the database through the
    /// mapper configuration; a page of the type asked is read as it is, with its includes.
    /// </summary>
    public static async Task<PagedList<TDestination>> ToPagedList<TSource, TDestination>(this IQueryable<TSource> query,
        IConfigurationProvider configuration, int? pageNumber, int? pageSize)
    {
        var totalCount = await query.CountAsync();
        var page = Page(query, pageNumber, pageSize, totalCount, out var number, out var size);
        var items = typeof(TSource) == typeof(TDestination)
            ? (await page.ToListAsync()).Cast<TDestination>().ToList()
            : await page.ProjectTo<TDestination>(configuration).ToListAsync();
        return new PagedList<TDestination>(items, number, size, totalCount);
    }

    /// <summary>
    /// The first page at the default page size.
    /// </summary>
    public static Task<PagedList<TDestination>> ToPagedList<TSource, TDestination>(this IQueryable<TSource> query,
        IConfigurationProvider configuration)
    {
        return query.ToPagedList<TSource, TDestination>(configuration, null, null);
    }

    public static Task<PagedList<TDestination>> ToPagedList<TSource, TDestination>(this IQueryable<TSource> query,
        IMapper mapper, int? pageNumber, int? pageSize)
    {
        return query.ToPagedList<TSource, TDestination>(mapper.ConfigurationProvider, pageNumber, pageSize);
    }

    /// <summary>
    /// Pages a list already in memory and maps only the rows of the page.
    /// </summary>
    public static PagedList<TDestination> ToPagedList<TSource, TDestination>(this IEnumerable<TSource> source,
        IMapper mapper, int? pageNumber, int? pageSize)
    {
        var list = source.ToList();
        var page = Page(list.AsQueryable(), pageNumber, pageSize, list.Count, out var number, out var size);
        return new PagedList<TDestination>(mapper.Map<List<TDestination>>(page.ToList()), number, size, list.Count);
    }

    /// <summary>
    /// Pages a list already in memory, its rows as they are.
    /// </summary>
    public static PagedList<T> ToPagedList<T>(this IEnumerable<T> source, IMapper mapper, int? pageNumber, int? pageSize)
    {
        return source.ToPagedList<T, T>(mapper, pageNumber, pageSize);
    }

    /// <summary>
    /// Counts the query, then reads only the asked page, as it is.
    /// </summary>
    public static async Task<PagedList<T>> ToPagedListAsync<T>(this IQueryable<T> query, int? pageNumber, int? pageSize)
    {
        var totalCount = await query.CountAsync();
        var items = await Page(query, pageNumber, pageSize, totalCount, out var number, out var size).ToListAsync();
        return new PagedList<T>(items, number, size, totalCount);
    }

    private static IQueryable<T> Page<T>(IQueryable<T> query, int? pageNumber, int? pageSize, int totalCount,
        out int number, out int size)
    {
        number = pageNumber is null or < 1 ? 1 : pageNumber.Value;
        if (pageSize is null or < 1)
        {
            size = totalCount;
            return query;
        }

        size = pageSize.Value;
        return query.Skip((number - 1) * size).Take(size);
    }
}
