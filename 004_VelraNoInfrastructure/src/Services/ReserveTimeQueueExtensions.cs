using VelraNo.Domain.Common;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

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

    /// <summary>
    /// The doctor's queues in the center.
    /// </summary>
    public static IQueryable<DoctorQueue> FilterCenterDoctor(this IQueryable<DoctorQueue> source, BaseCenterDto centerInfo, int doctorId) =>
        source.FilterCenter(centerInfo).Where(x => x.DoctorId == doctorId && !x.IsDelete);
}
