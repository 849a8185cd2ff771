/*
 * Service detail formulas. CalculateAsync works from a done service id and returns a nullable
 * decimal, so a call may give no value.
 */
using VelraNo.Application.DTOs.Requests.ServiceDetailFormula;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IServiceDetailFormulaService
{
    Task<ServiceDetailFormula> CreateAsync(CreateServiceDetailFormulaDto request);
    Task<GetServiceDetailFormulaResponse> GetAsync(int serviceDetailId);
    Task<decimal?> CalculateAsync(int doneServiceId);
}
