/*
 * Tracks an online consultation tied to one reception: whether it is closed, whether it is paid,
 * and the payment amount, tracking code and time, together with its messages.
 */
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class OnlineConsultant : BaseEntity
{
    public int ReceptionId { get; set; }
    public bool IsClosed { get; set; }
    /// <summary>
    /// Nothing in this class ties IsPaid to the payment fields, which are each nullable.
    /// </summary>
    public bool IsPaid { get; set; }
    public long? PaidAmount { get; set; }

    [MaxLength(100)]
    public string PaidTrackingCode { get; set; }
    public DateTime? PaidDateTime { get; set; }

    public Reception Reception { get; set; }
    public ICollection<OnlineConsultantMessage> OnlineConsultantMessages { get; set; }
}
