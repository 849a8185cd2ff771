/*
 * A join row linking an expertise to a gallery image type, forming the many-to-many between them.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class ExpertiseGalleryImageType:BaseEntity
{
    public int ExpertiseId { get; set; }
    public int GalleryImageTypeId { get; set; }
    public Expertise Expertise { get; set; } = default!;
    public GalleryImageType GalleryImageType { get; set; } = default!;
}
