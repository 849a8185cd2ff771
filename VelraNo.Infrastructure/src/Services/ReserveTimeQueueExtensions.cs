using VelraNo.Domain.Common;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Date and query helpers of the doctors' reserve times.
/// </summary>
public static class ReserveTimeQueueExtensions
{
    /// <summary>
    /// Whether the day of date has begun by now (today or earlier); false without a date.
    /// </summary>
    public static bool DateHasPass(this DateTime now, DateTime? date) => date.HasValue && date.Value.Date <= now.Date;

    /// <summary>
    /// The rows not deleted.
    /// </summary>
    public static IQueryable<T> Refine<T>(this IQueryable<T> source) where T : BaseEntity => source.Where(x => !x.IsDelete);
}
