/*
 * Declares deduction operations: create returns the Deduction entity, update and delete return
 * nothing, and the two parameterless reads return a full list and a select-list form.
 */
using VelraNo.Application.DTOs.Requests.Deductions;
using VelraNo.Application.DTOs.Responses.Deductions;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services
{
    public interface IDeductionService
    {
        Task<Deduction> CreateAsync(CreateDeductionDto request);
        Task DeleteAsync(int id);
        Task<IEnumerable<GetDeductionResponse>> GetAsync();
        Task<IEnumerable<GetDeductionSelectListResponse>> GetSelectListAsync();
        Task UpdateAsync(UpdateDeductionDto request);
    }
}
