/*
 * A titled category of gallery images, with a required title of up to 200 characters. It lists the
 * images of that type and the expertises tied to it through ExpertiseGalleryImageType.
 */
using VelraNo.Domain.Common;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities
{
    public class GalleryImageType : BaseEntity
    {
        [Required]
        [MaxLength(200)]
        public string Title { get; set; }

        #region Relations

        public virtual ICollection<Gallery> Galleries { get; set; } = default!;

        public ICollection<ExpertiseGalleryImageType> ExpertiseGalleryImageTypes { get; set; } = default!;
        #endregion
    }
}
