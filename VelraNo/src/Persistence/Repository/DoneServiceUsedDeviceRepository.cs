/*
 * Marks the given used-device records of done services as deleted on the shared context. They are
 * removed only when the context saves its changes.
 */
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Repository;

public class DoneServiceUsedDeviceRepository(ApplicationDbContext context) : IDoneServiceUsedDeviceRepository
{
    public void Remove(IEnumerable<DoneServiceUsedDevice> items)
    {
        context.DoneServiceUsedDevices.RemoveRange(items);
    }
}
