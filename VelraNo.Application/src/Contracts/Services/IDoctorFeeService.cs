/*
 * Declares doctor fee operations: create returns the DoctorFee entity, and listing is paged.
 */
using VelraNo.Application.DTOs.Requests.DoctorFee;
using VelraNo.Application.DTOs.Responses.DoctorFee;
using VelraNo.Domain.Entities;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services
{
    public interface IDoctorFeeService
    {
        Task<DoctorFee> CreateAsync(CreateDoctorFeeDto request);
        Task UpdateAsync(UpdateDoctorFeeDto request);
        Task<PagedList<GetDoctorFeeResponse>> GetAsync(GetDoctorFeeParams request);
        Task<GetDoctorFeeByIdResponse> GetByIdAsync(int id);
        Task DeleteAsync(int id);
        /// <summary>
        /// Separate from the stored fees read by GetAsync and GetByIdAsync; it takes its own DTO
        /// and returns its own response type.
        /// </summary>
        Task<CalculateDoctorFeeResponse> CalculateDoctorFeesAsync(CalculateDoctorFeeDto request);
    }
}
