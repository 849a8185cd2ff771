/*
 * Logs a message's text under a numeric MessageId for a center and names the User who created it
 * through CreatorId.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities
{
    public class SmsLog : BaseCenterEntity
    {

        [Required]
        public long MessageId { get; set; }
        [Required]
        [MaxLength(600)]
        public string Text { get; set; }


        /// <summary>
        /// The string "Creator" must match the navigation name below.
        /// </summary>
        [ForeignKey("Creator")]
        public int CreatorId { get; set; }
        public User Creator { get; set; }
    }
}
