/*
 * A doctor's saved text snippet: a required title of up to 200 characters, required text of up to
 * 600, and an optional integer Type, owned through DoctorId.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities
{
    public class FavoriteText : BaseEntity
    {
        public int DoctorId { get; set; }
        [Required]
        [MaxLength(600)]
        public string Text { get; set; }
        [Required]
        [MaxLength(200)]
        public string Title { get; set; }
        public int? Type { get; set; }

        #region Relations

        public virtual Doctor Doctor { get; set; } = default!;

        #endregion
    }
}
