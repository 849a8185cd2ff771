/*
 * One step of a done service, recorded against its ServiceDetailStep definition: who did it, when,
 * and an optional note of up to 700 characters.
 */
using VelraNo.Domain.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities;

public class DoneServiceStep : BaseEntity
{
    public DoneService DoneService { get; set; } = default!;
    public int DoneServiceId { get; set; }
    public User? DoneBy { get; set; }

    /// <summary>
    /// DoneById and DoneDate are nullable, so a step row can exist with no doer or date recorded.
    /// </summary>
    [ForeignKey(nameof(DoneBy))]
    public int? DoneById { get; set; }
    public ServiceDetailStep ServiceDetailStep { get; set; } = default!;
    public int ServiceDetailStepId { get; set; }

    [MaxLength(700)]
    public string? Description { get; set; }
    public DateTime? DoneDate { get; set; }
}
