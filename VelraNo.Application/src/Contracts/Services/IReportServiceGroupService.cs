/*
 * Declares add, update, read, delete and select-list operations for report service groups.
 * GetAsync takes an optional doctor id, while GetSelectListAsync takes no filter, and AddAsync
 * returns no entity.
 */
using VelraNo.Application.DTOs.Requests.ReportServiceGroup;
using VelraNo.Application.DTOs.Responses.ReportServiceGroup;

namespace VelraNo.Application.Contracts.Services;

public interface IReportServiceGroupService
{
    public Task AddAsync(AddReportServiceGroupRequestDto request);
    public Task UpdateAsync(UpdateReportServiceGroupRequestDto request);
    public Task<IEnumerable<GetReportServiceGroupResponseDto>> GetAsync(int? doctorId);
    public Task DeleteAsync(int id);
    public Task<IEnumerable<GetReportServiceGroupListResponse>> GetSelectListAsync();
}
