/*
 * Installment contract: update from a DTO, paged listing through GetInstallmentParams, and delete
 * by int id. Each call is async.
 */
using VelraNo.Application.DTOs.Requests.Installment;
using VelraNo.Application.DTOs.Responses.Installment;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services;

public interface IInstallmentService
{
    Task UpdateAsync(UpdateInstallmentDto updateInstallmentDto);
    Task<PagedList<GetInstallmentResponse>> GetAsync(GetInstallmentParams getInstallmentParams);
    Task DeleteAsync(int id);
}
