/*
 * Handles rental devices on a reception: adds one, loads the entities for a reception, removes a
 * list, and returns projected ReceptionRentalDeviceModel rows for a reception.
 */
using VelraNo.Domain.Entities;
using VelraNo.Domain.Models;

namespace VelraNo.Domain.Repository;

public interface IReceptionRentalDeviceRepository
{
    void Add(ReceptionRentalDevice item);

    Task<List<ReceptionRentalDevice>> GetAllByReceptionId(int receptionId);

    void Remove(List<ReceptionRentalDevice> items);

    Task<List<ReceptionRentalDeviceModel>> GetReceptionRentalDevice(int receptionId);
}
