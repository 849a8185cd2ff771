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

    /// <summary>
    /// Keeps the rows whose date falls in the Jalali year and month (month 0: the whole year); the
    /// month is turned into a date range, so the filter runs in the database.
    /// </summary>
    public static IQueryable<T> FilterCorrections<T>(this IQueryable<T> query, Expression<Func<T, DateTime>> date, int year, int month)
    {
        var calendar = new System.Globalization.PersianCalendar();
        var start = calendar.ToDateTime(year, month == 0 ? 1 : month, 1, 0, 0, 0, 0);
        var end = month == 0 ? calendar.AddYears(start, 1) : calendar.AddMonths(start, 1);
        var body = Expression.AndAlso(
            Expression.GreaterThanOrEqual(date.Body, Expression.Constant(start)),
            Expression.LessThan(date.Body, Expression.Constant(end)));
        return query.Where(Expression.Lambda<Func<T, bool>>(body, date.Parameters));
    }

    /// <summary>
    /// Keeps the items whose filled state (1 filled, 0 not) is among ids; all items when ids is empty.
    /// </summary>
    public static List<T> FilterHasFilledIds<T>(this List<T> source, List<int> ids, Func<T, bool> isFilled)
    {
        return ids is null || ids.Count == 0 ? source : source.Where(x => ids.Contains(isFilled(x) ? 1 : 0)).ToList();
    }

    /// <summary>
    /// Orders by a property named in text, "Date" or "Date desc" (name case-insensitive); an empty
    /// expression leaves the query as it is, an unknown name throws.
    /// </summary>
    public static IQueryable<T> OrderByColumn<T>(this IQueryable<T> query, string sortExpression)
    {
        if (string.IsNullOrWhiteSpace(sortExpression))
            return query;
        var parts = sortExpression.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var parameter = Expression.Parameter(typeof(T), "x");
        var property = Expression.PropertyOrField(parameter, parts[0]);
        var descending = parts.Length > 1 && parts[1].Equals("desc", StringComparison.OrdinalIgnoreCase);
        var call = Expression.Call(typeof(Queryable), descending ? nameof(Queryable.OrderByDescending) : nameof(Queryable.OrderBy),
            [typeof(T), property.Type], query.Expression, Expression.Quote(Expression.Lambda(property, parameter)));
        return query.Provider.CreateQuery<T>(call);
    }
}
