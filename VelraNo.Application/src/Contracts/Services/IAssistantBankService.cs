/*
 * Manages an assistant's bank entries. Creating returns the Bank entity, and listing filters by
 * assistant id and name. Account classifications and account types come back synchronously as
 * select lists.
 */
using VelraNo.Application.DTOs.Requests.AssistantBank;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IAssistantBankService
{
    Task<Bank> CreateAsync(CreateAssistantBankDto request);
    Task UpdateAsync(UpdateAssistantBankDto request);
    Task<IEnumerable<GetAssistantBanksDto>> GetAsync(int assistantId, string name);
    Task<GetAssistantBanksDto> GetByIdAsync(int id);
    Task DeleteAsync(int id);
    IEnumerable<SelectListResponseDto> GetAccountClassification();
    IEnumerable<SelectListItemDto> GetAccountTypes();
}
