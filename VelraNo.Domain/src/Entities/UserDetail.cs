/*
 * Holds per-user details that share the User's key: ForeignKey(nameof(Id)) makes the entity's own
 * Id point at User, so each detail row matches one user.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities
{
    public class UserDetail : BaseEntity
    {
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey(nameof(Id))] public User User { get; set; }

        /// <summary>
        /// Starts as a new EvraFen, so a freshly created detail never holds null here.
        /// </summary>
        public EvraFen EvraFen { get; set; } = new EvraFen();
    }

    /// <summary>
    /// Plain class with no Id that holds a login ticket, its creation time and a username.
    /// </summary>
    public class EvraFen
    {
        public string LoginTicket { get; set; }

        public DateTime LoginTicketCreateDate { get; set; }

        public string Username { get; set; }   //اسم کاربری شهرداری بودن در کلینیک نت
    }



}
