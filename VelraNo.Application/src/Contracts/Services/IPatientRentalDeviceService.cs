/*
 * Declares a single paged query over patient rental devices, filtered by a params object and
 * returned as a PagedList of response DTOs.
 */
using VelraNo.Application.DTOs.Requests.PatientRentalDevice;
using VelraNo.Application.DTOs.Responses.PatientRentalDevice;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services;

public interface IPatientRentalDeviceService
{
    Task<PagedList<GetPatientRentalDeviceResponse>> GetPatientRentalDeviceAsync(GetPatientRentalDeviceParams parameters);
}
