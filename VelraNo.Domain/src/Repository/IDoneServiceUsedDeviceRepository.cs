/*
 * Removes a batch of DoneServiceUsedDevice entities passed in as objects.
 */
using VelraNo.Domain.Entities;

namespace VelraNo.Domain.Repository;

public interface IDoneServiceUsedDeviceRepository
{
    void Remove(IEnumerable<DoneServiceUsedDevice> items);
}
