using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Models;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Persistence.Repository;

public class ServiceDeviceRepository(ApplicationDbContext context) : IServiceDeviceRepository
{
    /// <summary>
    /// Price and calculation type of the device in the current center. Throws
    /// InvalidOperationException when the center has no device with that id.
    /// </summary>
    public async Task<RentDeviceModel> GetRentDeviceModel(int rentalDeviceId, BaseCenterDto centerInfo)
    {
        return await context.ServiceDevices
            .FilterCenter(centerInfo)
            .Where(x => x.Id == rentalDeviceId)
            .Select(x => new RentDeviceModel(x.Price, x.CalculationType))
            .FirstAsync();
    }
}
