/*
 * Stores a text message of up to 500 characters from one user to another, with an IsRead flag.
 * Sender and Receiver both point at User and are matched to SenderId and ReceiverId by name.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities
{
    public class Message : BaseEntity
    {
        public int SenderId { get; set; }
        public int ReceiverId { get; set; }

        [MaxLength(500), Required]
        public string MessageText { get; set; }
        public bool IsRead { get; set; }

        public virtual User Receiver { get; set; }
        public virtual User Sender { get; set; }
    }
}
