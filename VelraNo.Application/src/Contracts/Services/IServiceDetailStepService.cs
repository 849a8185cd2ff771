/*
 * Steps of a service detail: create returns the ServiceDetailStep entity, and both the full list
 * and the select list are read per service detail id.
 */
using VelraNo.Application.DTOs.Requests.ServiceDetailSteps;
using VelraNo.Application.DTOs.Responses.ServiceDetailSteps;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IServiceDetailStepService
{
    Task<ServiceDetailStep> CreateAsync(CreateServiceDetailStepDto request);
    Task UpdateAsync(UpdateServiceDetailStepDto request);
    Task<IEnumerable<GetServiceDetailStepsResponse>> GetAsync(int serviceDetailId);
    Task<IEnumerable<GetServiceDetailStepSelectListResponse>> GetSelectListAsync(int serviceDetailId);
    Task DeleteAsync(int id);
}
