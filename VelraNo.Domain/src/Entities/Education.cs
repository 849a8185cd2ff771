/*
 * An Education lookup with a required title of up to 50 characters and an optional comment,
 * referenced by many Patients.
 */
using VelraNo.Domain.Common;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities
{
    public class Education : BaseEntity
    {

        [Required]
        [MaxLength(50)]
        public string Title { get; set; }
        [MaxLength(100)]
        public string? Comment { get; set; }

        #region Relations
        public virtual ICollection<Patient> Patients { get; set; } = default!;

        #endregion
    }
}
