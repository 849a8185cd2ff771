/*
 * Contract for body organ records: add returns the BodyOrgan entity, update and delete work by DTO
 * or id, and the list read takes no filter.
 */
using VelraNo.Application.DTOs.Requests.BodyOrgan;
using VelraNo.Application.DTOs.Responses.BodyOrgan;
using VelraNo.Domain.Entities.Physiotherapy;

namespace VelraNo.Application.Contracts.Services
{
    public interface IBodyOrganService
    {
        Task<BodyOrgan> AddAsync(AddBodyOrganDto bodyOrganDto);
        Task UpdateAsync(UpdateBodyOrganDto bodyOrganDto);
        Task<IEnumerable<GetBodyOrganResponse>> GetAsync();
        Task DeleteAsync(int id);
    }
}
