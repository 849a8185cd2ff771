/*
 * Contract for Surplusage records whose DTOs live under the Deductions namespaces; CreateAsync
 * returns the entity, and both reads take no arguments, returning either full rows or select-list
 * rows.
 */
using VelraNo.Application.DTOs.Requests.Deductions;
using VelraNo.Application.DTOs.Responses.Deductions;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface ISurplusageService
{
    Task<Surplusage> CreateAsync(CreateSurplusageDto request);
    Task DeleteAsync(int id);
    Task<IEnumerable<GetSurplusageResponse>> GetAsync();
    Task<IEnumerable<GetSurplusageSelectListResponse>> GetSelectListAsync();
    Task UpdateAsync(UpdateSurplusageDto request);
}
