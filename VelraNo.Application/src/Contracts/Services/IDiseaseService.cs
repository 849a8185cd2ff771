/*
 * Defines disease operations: add and update return nothing, lookup by name returns select-list
 * items, and delete takes an id.
 */
using VelraNo.Application.DTOs.Requests.Disease;
using VelraNo.Application.DTOs.Responses;

namespace VelraNo.Application.Contracts.Services
{
    public interface IDiseaseService
    {
        Task AddDiseaseAsync(AddDiseaseDto addDiseaseDto);

        Task UpdateDiseaseAsync(UpdateDiseaseDto updateDiseaseDto);

        Task<IEnumerable<SelectListResponseDto>> GetDiseasesAsync(string name);

        Task DeleteDiseaseAsync(int id);
    }
}
