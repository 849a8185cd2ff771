/*
 * Contract for materials attached to a center service: add, update and delete by id, plus reads of
 * one material or of a service's materials.
 */
using VelraNo.Application.DTOs.Requests.CenterServiceMaterial;
using VelraNo.Application.DTOs.Responses.Doctor;

namespace VelraNo.Application.Contracts.Services
{
    public interface ICenterServiceMaterialService
    {
        Task AddCenterServiceMaterialAsync(AddCenterServiceMaterialDto request);
        Task DeleteCenterServiceMaterialAsync(int id);
        /// <summary>
        /// name is nullable, so the name filter is optional.
        /// </summary>
        Task<IEnumerable<GetCenterServiceMaterialResponse>> GetCenterServiceMaterialsAsync(int centerServiceDetailId, string? name);
        Task UpdateCenterServiceMaterialAsync(UpdateCenterServiceMaterialDto updateCenterServiceMaterial);
        /// <summary>
        /// Overload of the list read that takes a single id and returns one response rather than a
        /// list.
        /// </summary>
        Task<GetCenterServiceMaterialResponse> GetCenterServiceMaterialsAsync(int id);
    }
}
