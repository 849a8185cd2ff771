/*
 * Manages the rental devices attached to a reception. Add and Remove stage entity changes,
 * GetAllByReceptionId returns tracked entities, and GetReceptionRentalDevice projects rows into
 * ReceptionRentalDeviceModel for reading.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Models;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Repository;

public class ReceptionRentalDeviceRepository : IReceptionRentalDeviceRepository
{
    private readonly ApplicationDbContext _context;

    public ReceptionRentalDeviceRepository(ApplicationDbContext context)
    {
        _context = context;
    }

    public void Add(ReceptionRentalDevice item)
    {
        _context.ReceptionRentalDevices.Add(item);
    }

    public async Task<List<ReceptionRentalDevice>> GetAllByReceptionId(int receptionId)
    {
        // Rows are tracked so they can be passed to Remove. An unknown reception id yields an
        // empty list.
        return await _context.ReceptionRentalDevices
            .Where(x => x.ReceptionId == receptionId)
            .ToListAsync();
    }

    public void Remove(List<ReceptionRentalDevice> items)
    {
        _context.ReceptionRentalDevices.RemoveRange(items);
    }

    public async Task<List<ReceptionRentalDeviceModel>> GetReceptionRentalDevice(int receptionId)
    {
        // The projection needs no Include, because EF Core turns RentalDevice.Name into a join. In
        // this top-level Select, GetDisplayName can be evaluated on the client after the rows
        // arrive.
        return await _context.ReceptionRentalDevices
            .Where(x => x.ReceptionId == receptionId)
            .Select(x => new ReceptionRentalDeviceModel(
                x.Price,
                x.CalculationType,
                x.CalculationType.GetDisplayName(),
                x.DeviceId,
                x.RentalPeriod,
                x.RentalDevice.Name,
                x.RecipientNationalCode,
                x.RecipientMobile,
                x.Description,
                x.CalculationType.GetDisplayName(),
                x.IdentityDocument,
                x.Discount
            ))
            .ToListAsync();
    }
}
