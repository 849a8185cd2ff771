/*
 * A waiting-queue entry for one reception and patient, optionally served by a doctor or assistant,
 * with queue date, time, number, visit state and visit time.
 */
using VelraNo.Domain.Common;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities;
public class WaitingVisit : BaseCenterEntity
{
    public virtual Doctor? Doctor { get; set; }

    public int? DoctorId { get; set; }

    public virtual User? Assistant { get; set; }

    [ForeignKey("Assistant")]
    public int? AssistantId { get; set; }

    public virtual Reception? Reception { get; set; }
    public int ReceptionId { get; set; }

    public virtual Patient? Patient { get; set; }

    public int PatientId { get; set; }

    public DoctorReserveTime? DoctorReserveTime { get; set; }
    /// <summary>
    /// The attribute binds QueueId as the key of the DoctorReserveTime navigation, tying the entry
    /// to an optional reserved time.
    /// </summary>
    [ForeignKey("DoctorReserveTime")]
    public int? QueueId { get; set; }
    public DateTime? QueueDate { get; set; }
    public TimeSpan? QueueTime { get; set; }
    public bool VisitState { get; set; }
    public DateTime? VisitTime { get; set; }
    public int QueueNumber { get; set; }
}
