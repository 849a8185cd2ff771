/*
 * Builds a rent device model from a rental device id and center info.
 */
using VelraNo.Domain.Models;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Domain.Repository;

public interface IServiceDeviceRepository
{
    Task<RentDeviceModel> GetRentDeviceModel(int rentalDeviceId, BaseCenterDto centerInfo);
}
