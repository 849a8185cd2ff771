/*
 * A required text entry of at most 500 characters on a treatment period, tied by explicit
 * ForeignKey attributes to the creating user and to the period.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities.Physiotherapy;
public class TreatmentPeriodLog : BaseEntity
{
    [Required]
    [MaxLength(500)]
    public string Text { get; set; }
    public User User { get; set; }

    [ForeignKey("User")]
    public int CreatorId { get; set; }
    public TreatmentPeriod TreatmentPeriod { get; set; }

    [ForeignKey("TreatmentPeriod")]
    public int TreatmentPeriodId { get; set; }
}
