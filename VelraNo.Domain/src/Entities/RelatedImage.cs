/*
 * A join row placing one gallery item into one RelatedImageGroup. Both keys are bound to their
 * navigations through string ForeignKey names.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities
{
    public class RelatedImage : BaseEntity
    {
        public virtual RelatedImageGroup Group { get; set; }
        [ForeignKey("Group")]
        public int GroupId { get; set; }
        public virtual Gallery Gallery { get; set; }
        [ForeignKey("Gallery")]
        public int GalleryId { get; set; }
    }
}
