/*
 * Async contract for Salamat drug interference records: add from a DTO, remove by repository id,
 * and list either by NationalNumber with an optional DrId or all by drId.
 */
using VelraNo.Application.DTOs.Requests.DrugInterference;

namespace VelraNo.Application.Contracts.Services;

public interface IDrugInterferenceService
{
    Task AddSalamatInterferenceAsync(AddSalamatInterferenceDto addSalamatInterference);
    Task<IEnumerable<DrugInterferenceDto>> GetSalamatDrugInterference(string NationalNumber, int? DrId);
    Task RemoveSalamatInterferenceAsync(int salamatDrugRepositoryId);
    Task<IEnumerable<DrugInterferenceDto>> GetAllSalamatDrugInterfrence(int drId);
}
