/*
 * A numbered temporary time within a treatment period, with an optional comment, an optional
 * doctor and assistant, and the temporary services planned for it.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.RecentlyAdded;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities.Physiotherapy;
public class TreatmentPeriodTempTime : BaseEntity
{
    public TreatmentPeriod TreatmentPeriod { get; set; }
    [ForeignKey("TreatmentPeriod")]
    public int TreatmentPeriodId { get; set; }
    /// <summary>
    /// Validation accepts only 1 to 100 inclusive, so 0 or 101 fails.
    /// </summary>
    [Range(1, 100)]
    public int Number { get; set; }
    public string? Comment { get; set; }
    public int? DoctorId { get; set; }
    public int? AssistantId { get; set; }
    public Doctor? Doctor { get; set; }
    public User? Assistant { get; set; }
    public ICollection<TreatmentPeriodTempService> TreatmentPeriodTempServices { get; set; }
}
