/*
 * Defines an interest with a required Title and optional Description of up to 200 characters each,
 * linked to patients through the PatientInterests collection.
 */
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities
{
    public class Interests : BaseEntity
    {
        [MaxLength(200), Required]
        public string Title { get; set; }
        [MaxLength(200)]
        public string Description { get; set; }

        public virtual ICollection<PatientInterests> PatientInterests { get; set; }
    }
}
