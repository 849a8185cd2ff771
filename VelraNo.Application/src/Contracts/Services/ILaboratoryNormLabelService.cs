/*
 * Declares create, update, delete and two read paths for laboratory norm labels. GetAsync is paged
 * by GetLaboratoryNormLabelParams, and the select list is unpaged and filtered by the string q.
 * Both yield GetLaboratoryNormLabelResponse items.
 */
using VelraNo.Application.DTOs.Requests.LaboratoryNormLabels;
using VelraNo.Domain.Entities.Laboratory;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services;

public interface ILaboratoryNormLabelService
{
	Task<LaboratoryNormLabel> CreateAsync(CreateLaboratoryNormLabelDto request);
	Task UpdateAsync(UpdateLaboratoryNormLabelDto request);
	Task<PagedList<GetLaboratoryNormLabelResponse>> GetAsync(GetLaboratoryNormLabelParams request);
	Task<IEnumerable<GetLaboratoryNormLabelResponse>> GetSelectListAsync(string q);
	Task DeleteAsync(int id);
}
