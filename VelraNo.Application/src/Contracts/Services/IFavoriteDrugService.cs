/*
 * Per-doctor favourite Salamat drugs: add from a DTO, list by doctorId, and remove by id together
 * with doctorId.
 */
using VelraNo.Application.DTOs.Requests.Favorites;
using VelraNo.Application.DTOs.Requests.DoctorReasonForReference;

namespace VelraNo.Application.Contracts.Services;

public interface IFavoriteDrugService
{
    Task AddDrugAsync(AddSalamatFavoriteDrugDto salamatDrugRepoDto);
    Task<IEnumerable<SalamatDrugRepoDto>> GetDrugsAsync(int doctorId);
    Task RemoveDrugAsync(int id, int doctorId);
}
