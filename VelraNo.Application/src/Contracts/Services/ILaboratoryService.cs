/*
 * Declares laboratory work-list operations. GetLabWorkListParams drives the paged list of
 * string-keyed dictionary rows, the group list and the print pages. Labels are fetched per
 * reception, and ImportLabTestsFromExcelAsync takes no arguments.
 */
using VelraNo.Application.DTOs.Requests.Laboratory;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services;

public interface ILaboratoryService
{
	Task ImportLabTestsFromExcelAsync();
	Task<GetReceptionLabelResponse> GetLabelsAsync(int receptionId);
	Task<PagedList<Dictionary<string, object>>> GetWorkListV2Async(GetLabWorkListParams request);
	Task<List<GetLaboratoryGroupDto>> GetGroupsAsync(GetLabWorkListParams request);
	Task<List<WorkListPage>> GetWorkListV2ForPrintAsync(GetLabWorkListParams request);
}
