/*
 * Declares lab kit management. CreateAsync returns the LabKit entity and GetAsync returns a
 * PagedList driven by GetLabKitRequest. GetSelectListAsync takes no filter and returns an unpaged
 * list.
 */
using VelraNo.Application.DTOs.Requests.LabKit;
using VelraNo.Domain.Entities;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services;

public interface ILabKitService
{
	Task<LabKit> CreateAsync(CreateLabKitRequest request);
	Task UpdateAsync(UpdateLabKitRequest request);
	Task<GetLabKitByIdResponse> GetByIdAsync(int id);
	Task<PagedList<GetLabKitResponse>> GetAsync(GetLabKitRequest request);
	Task<IEnumerable<GetLabKitSelectList>> GetSelectListAsync();
	Task DeleteAsync(int id);
	Task ToggleAsync(int id);
}
