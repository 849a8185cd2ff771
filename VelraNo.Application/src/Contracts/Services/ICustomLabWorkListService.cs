/*
 * Defines custom lab work list operations. Create returns the CustomLabWorkList entity, and the
 * reads return full, by-id and select-list DTOs. Neither list read takes a filter or returns a
 * paged result.
 */
using VelraNo.Application.DTOs.Requests.CustomLabWorkLists;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services
{
    public interface ICustomLabWorkListService
    {
        Task<CustomLabWorkList> CreateAsync(CreateCustomLabWorkListRequestDto request);
        Task UpdateAsync(UpdateCustomLabWorkListRequestDto request);
        Task<GetCustomLabWorkListByIdResponseDto> GetByIdAsync(int id);
        Task<IEnumerable<GetCustomLabWorkListResponseDto>> GetAsync();
        Task<IEnumerable<GetCustomLabWorkListSelectListResponseDto>> GetSelectListAsync();
        Task DeleteAsync(int id);
        Task ToggleAsync(int id);
    }
}
