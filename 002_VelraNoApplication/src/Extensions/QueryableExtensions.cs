using System.Linq.Expressions;

namespace VelraNo.Application.Extensions;

/// <summary>
/// Filters that apply only when the caller's condition holds.
/// </summary>
public static class QueryableExtensions
{
    /// <summary>
    /// Applies the predicate only when condition is true; otherwise returns the query as it is.
    /// </summary>
    public static IQueryable<T> WhereIf<T>(this IQueryable<T> query, bool condition, Expression<Func<T, bool>> predicate)
    {
        return condition ? query.Where(predicate) : query;
    }

    /// <summary>
    /// Applies the predicate only when value is not null.
    /// </summary>
    public static IQueryable<T> WhereIfNotNull<T>(this IQueryable<T> query, object value, Expression<Func<T, bool>> predicate)
    {
        return value is not null ? query.Where(predicate) : query;
    }

    /// <summary>
    /// Applies the predicate to an in-memory sequence only when condition is true.
    /// </summary>
    public static IEnumerable<T> WhereIf<T>(this IEnumerable<T> source, bool condition, Func<T, bool> predicate)
    {
        return condition ? source.Where(predicate) : source;
    }
}
