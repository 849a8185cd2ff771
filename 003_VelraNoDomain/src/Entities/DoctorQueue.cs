using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A doctor's willingness to take reserve times on one date in a center, with the day's capacity.
/// </summary>
public class DoctorQueue : BaseCenterEntity
{
    public int DoctorId { get; set; }
    public Doctor Doctor { get; set; }
    public DateTime Date { get; set; }
    /// <summary>
    /// Bookings the day still takes; null leaves the day uncapped.
    /// </summary>
    public int? RemainingDayCapacity { get; set; }
    /// <summary>
    /// How many of the remaining capacity are already filled.
    /// </summary>
    public int FreeCapacityCountFilled { get; set; }
    public bool FullBookAfterCapacityFinished { get; set; }
    public TimeSpan EachVisitTime { get; set; }

    /// <summary>
    /// The bookings the day can still take: the remaining capacity less those filled (never below
    /// zero); uncapped without a remaining capacity.
    /// </summary>
    public int CalculatedCountFillableQueue() =>
        RemainingDayCapacity is null ? int.MaxValue : Math.Max(0, RemainingDayCapacity.Value - FreeCapacityCountFilled);
}
