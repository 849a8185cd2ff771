/*
 * Contract for bank records: add, update and delete, reads by name filter or by id, and three
 * synchronous select-list lookups for owner types, account classifications and account types.
 */
using VelraNo.Application.DTOs.Requests.Bank;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.Bank;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services
{
    public interface IBankService
    {
        /// <summary>
        /// useTransaction defaults to true; add returns the Bank entity itself, not a response DTO.
        /// </summary>
        Task<Bank> AddAsync(BankDto creBankDto, bool useTransaction = true);
        Task UpdateAsync(BankDto editBankDto);
        Task<IEnumerable<BankForResponse>> GetBanksAsync(string name);
        Task<SingleBankForResponse> GetBankAsync(int id);
        Task DeleteAsync(int id);
        IEnumerable<SelectListResponseDto> GetBanOwnerTypes();
        IEnumerable<SelectListResponseDto> GetAccountClassification();
        IEnumerable<SelectListItemDto> GetAccountTypes();
    }
}
