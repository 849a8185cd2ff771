/*
 * Defines doctor bank account operations: create returns the Bank entity, and listing filters by
 * doctor id and name. Two synchronous lookups are also included.
 */
using VelraNo.Application.DTOs.Requests.DoctorBank;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services
{
    public interface IDoctorBankService
    {
        Task<Bank> CreateAsync(CreateDoctorBankDto request);
        Task UpdateAsync(UpdateDoctorBankDto request);
        Task<IEnumerable<GetDoctorBanksDto>> GetAsync(int doctorId, string name);
        Task<GetDoctorBanksDto> GetByIdAsync(int id);
        Task DeleteAsync(int id);

        /// <summary>
        /// The two lookups return different item types, SelectListResponseDto and
        /// SelectListItemDto.
        /// </summary>
        IEnumerable<SelectListResponseDto> GetAccountClassification();
        IEnumerable<SelectListItemDto> GetAccountTypes();
    }
}
