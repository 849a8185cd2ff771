/*
 * Logs one property change on a reception's record, with the property name, the old and new values
 * as text, and the user who made it.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities
{
    public class MedicalRecordLog : BaseCenterEntity
    {
        public Reception Reception { get; set; }
        public int ReceptionId { get; set; }
        public DoneService DoneService { get; set; }
        /// <summary>
        /// The done service is optional, so a change can apply to the reception as a whole;
        /// ChangedById is required.
        /// </summary>
        public int? DoneServiceId { get; set; }

        public User ChangedBy { get; set; }
        public int ChangedById { get; set; }


        [Required, MaxLength(200)]
        public string PropertyName { get; set; }

        [MaxLength(2000)]
        public string OldValue { get; set; }

        [MaxLength(2000)]
        public string NewValue { get; set; }
    }
}
