/*
 * A text note of up to 500 characters attached to one doctor reserve time and stamped with the
 * user who wrote it. Both keys are required integers.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class ReserveTimeNote : BaseEntity
{
    [ForeignKey("ReserveTime")]
    public int ReserveTimeId { get; set; }
    [MaxLength(500)]
    public string Text { get; set; }
    [ForeignKey("Creator")]
    public int CreatorId { get; set; }
    public User Creator { get; set; }
    public DoctorReserveTime ReserveTime { get; set; }
}
