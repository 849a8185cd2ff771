/*
 * Defines a job with a required Title of up to 200 characters and an optional Comment, listing the
 * patients who hold it.
 */
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities
{
    public class Job : BaseEntity
    {
        [MaxLength(200), Required]
        public string Title { get; set; }
        [MaxLength(500)]
        public string Comment { get; set; }

        public virtual ICollection<Patient> Patients { get; set; }
    }
}
