/*
 * Marks the given gallery entities as deleted on the shared context. They are removed only when
 * the context saves its changes.
 */
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Repository;

public class GalleryRepository(ApplicationDbContext context) : IGalleryRepository
{
    public void RemoveByGalleries(IEnumerable<Gallery> galleries)
    {
        context.Galleries.RemoveRange(galleries);
    }
}
