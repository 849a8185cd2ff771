/*
 * Declares operations on doctor center services: add, update, delete and copy, plus two reads. One
 * read is shaped for reception and the other is general, and each takes its own parameter type.
 */
using VelraNo.Application.DTOs.Requests.Doctor;
using VelraNo.Application.DTOs.Requests.DoctorCenterService;
using VelraNo.Application.DTOs.Responses.DoctorCenterService;

namespace VelraNo.Application.Contracts.Services
{
    public interface IDoctorCenterService
    {
        Task AddDoctorCenterServiceAsync(AddDoctorCenterServiceDto addDoctorCenterServiceDto);
        Task DeleteDoctorCenterServiceAsync(DeleteDoctorCenterServiceRequestDto request);
        Task<IEnumerable<GetDoctorCenterServiceResponseForReception>> GetDoctorCenterServicesForReceptionAsync(GetDoctorCenterServicesParameters request);
        /// <summary>
        /// Named without the Async suffix, but it returns a Task and must be awaited like the
        /// others.
        /// </summary>
        Task UpdateReceptionAutoAddServices(UpdateReceptionAutoAddServicesDto updateReceptionAutoAddServicesDto);
        Task<IEnumerable<GetDoctorCenterServiceResponse>> GetDoctorCenterServicesAsync(GetDoctorCenterServicesParams parameters);
        Task CopyDoctorCenterServicesAsync(CopyDoctorServiceDto copyDoctorServiceDto);
        Task UpdateDoctorCenterServiceAsync(UpdateDoctorCenterServiceRequestDto request);
    }
}
