/*
 * Defines dental status operations: add returns the DentalStatus entity, and the list read is
 * filtered by GetDentalStatusParams.
 */
using VelraNo.Application.DTOs.Requests.DentalStatus;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.DentalStatus;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services
{
    public interface IDentalStatusService
    {
        Task<DentalStatus> AdAsync(AddDentalStatusDto addDentalStatusDto);
        Task UpdateAsync(UpdateDentalStatusDto updateDentalStatusDto);
        Task<IEnumerable<DentalStatusResponse>> GetAsync(GetDentalStatusParams getDentalStatusParams);
        Task DeleteAsync(int id);
        /// <summary>
        /// The only synchronous member, and it takes no parameters.
        /// </summary>
        IEnumerable<SelectListResponseDto> GetStatuses();
    }
}
