using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A patient's treatment plan, which gallery images may be linked to.
/// </summary>
public class TreatmentPlan : BaseCenterEntity
{
    /// <summary>
    /// The day of the plan (1 for the first).
    /// </summary>
    public int Day { get; set; }
}
