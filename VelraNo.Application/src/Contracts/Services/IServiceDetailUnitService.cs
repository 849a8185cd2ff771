/*
 * Service detail units in a block-scoped namespace: create returns the entity, reads work by id,
 * as a full list or as a select list, and delete and toggle work by id.
 */
using VelraNo.Application.DTOs.Requests.ServiceDetailUnit;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services
{
    public interface IServiceDetailUnitService
    {
        Task<ServiceDetailUnit> CreateAsync(CreateServiceDetailUnitDto request);
        Task UpdateAsync(UpdateServiceDetailUnitDto request);
        Task<GetServiceDetailUnitDto> GetByIdAsync(int id);
        Task<IEnumerable<GetServiceDetailUnitDto>> GetAsync();
        Task<IEnumerable<ServiceDetailUnitSelectListDto>> GetSelectListAsync();
        Task DeleteAsync(int id);
        Task ToggleAsync(int id);
    }
}
