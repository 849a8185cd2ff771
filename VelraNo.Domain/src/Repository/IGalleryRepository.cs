/*
 * Removes a batch of Gallery entities passed in as objects.
 */
using VelraNo.Domain.Entities;

namespace VelraNo.Domain.Repository;

public interface IGalleryRepository
{
    void RemoveByGalleries(IEnumerable<Gallery> galleries);
}
