/*
 * Contract for adding and updating an expertise custom code, each through its own DTO.
 */
using VelraNo.Application.DTOs.Requests.ExpertiseCustomCode;

namespace VelraNo.Application.Contracts.Services;

public interface IExpertiseCustomCodeService
{
    Task AddAsync(AddExpertiseCustomCodeDto request);
    Task UpdateAsync(UpdateExpertiseCustomCodeDto request);
}
