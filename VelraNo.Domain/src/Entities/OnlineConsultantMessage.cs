/*
 * Stores one message in an online consultation, with text of up to 2000 characters, an optional
 * file name, the sending user and a read flag.
 */
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class OnlineConsultantMessage : BaseEntity
{
    public OnlineConsultant OnlineConsultant { get; set; }
    public int OnlineConsultantId { get; set; }

    [MaxLength(2000)]
    public string Message { get; set; }

    [MaxLength(500)]
    public string FileName { get; set; }

    public int SenderId { get; set; }
    public bool IsRead { get; set; }

    public User Sender { get; set; }
}
