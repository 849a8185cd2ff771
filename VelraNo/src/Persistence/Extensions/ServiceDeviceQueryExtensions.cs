using VelraNo.Domain.Entities;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Persistence.Extensions;

/// <summary>
/// Center filter for rows that take their center from their device.
/// </summary>
public static class ServiceDeviceQueryExtensions
{
    /// <summary>
    /// A shift range's device row belongs to the center of its device; both ids must equal the DTO's.
    /// </summary>
    public static IQueryable<ServiceDeviceShiftRangeDevice> FilterCenter(this IQueryable<ServiceDeviceShiftRangeDevice> source, BaseCenterDto centerDto)
    {
        return source.Where(x => x.ServiceDevice.OfficeId == centerDto.OfficeId && x.ServiceDevice.ClinicId == centerDto.ClinicId);
    }
}
