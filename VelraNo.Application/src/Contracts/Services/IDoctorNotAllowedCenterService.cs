/*
 * Defines operations for doctor-not-allowed center service records: add from a DTO, delete by id,
 * and a filtered listing, with no update method.
 */
using VelraNo.Application.DTOs.Requests.DoctorNotAllowedCenterService;
using VelraNo.Application.DTOs.Responses.DoctorNotAllowedCenterService;

namespace VelraNo.Application.Contracts.Services
{
    public interface IDoctorNotAllowedCenterService
    {
        Task AddAsync(AddDoctorNotAllowedServiceDto request);
        Task DeleteAsync(int id);
        Task<IEnumerable<DoctorNotAllowedCenterServiceResponse>> GetAsync(GetDoctorNotAllowedCenterServiceParams reqParams);
    }
}
