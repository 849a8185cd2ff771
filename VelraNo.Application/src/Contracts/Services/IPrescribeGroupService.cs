/*
 * Declares create, update, list and delete for prescribe groups. Creation returns the entity.
 */
using VelraNo.Application.DTOs.Requests.PrescribeGroup;
using VelraNo.Application.DTOs.Responses.PrescribeGroup;
using VelraNo.Domain;

namespace VelraNo.Application.Contracts.Services
{
    public interface IPrescribeGroupService
    {
        /// <summary>
        /// PrescribeGroup comes from the VelraNo.Domain namespace, not VelraNo.Domain.Entities.
        /// </summary>
        Task<PrescribeGroup> CreateAsync(CreatePrescribeGroupDto request);

        Task UpdateAsync(UpdatePrescribeGroupDto request);

        /// <summary>
        /// Takes no filter, unlike the group drug and paraclinic lists, which are per doctor.
        /// </summary>
        Task<IEnumerable<GetPrescribeGroupResponse>> GetAsync();

        Task DeleteAsync(int id);
    }
}
