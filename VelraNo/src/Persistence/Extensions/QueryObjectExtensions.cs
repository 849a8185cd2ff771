using Microsoft.EntityFrameworkCore;

namespace VelraNo.Persistence.Extensions;

public static class QueryObjectExtensions
{
    /// <summary>
    /// The set as a query to build on; its rows are tracked, so a change to one is saved by the
    /// context.
    /// </summary>
    public static IQueryable<T> QueryObject<T>(this DbSet<T> set) where T : class => set;
}
