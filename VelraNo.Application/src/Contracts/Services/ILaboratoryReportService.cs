/*
 * Declares the laboratory report workflow keyed by reception id. It covers a paged list of
 * patients waiting for a report, updating done-service results, and fetching a reception's detail
 * and its print model. PrintReportAsync returns no data.
 */
using VelraNo.Application.DTOs.Requests.DoneService;
using VelraNo.Application.DTOs.Requests.Laboratory;
using VelraNo.Application.DTOs.Requests.LaboratoryReport;
using VelraNo.Application.DTOs.Requests.ReceptionResult;
using VelraNo.Application.Helpers;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services;

public interface ILaboratoryReportService
{
	Task<PagedList<GetPatientWaitingForLabReportResponse>> GetWaitingForReportAsync(
		GetPatientWaitingForLabParams request);

	Task UpdateAsync(UpdateDoneServiceResultDto request);
	Task<ReceptionResultForLabDto> GetForPrintAsync(int receptionId);
	Task<GetLaboratoryByIdResponse> GetDetailAsync(int receptionId);
	Task PrintReportAsync(int receptionId);
	/// <summary>
	/// Synchronous; returns the LabTestStatusModel items, a type nested in LaboratoryHelper, as a
	/// read-only collection.
	/// </summary>
	IReadOnlyCollection<LaboratoryHelper.LabTestStatusModel> GetStatus();
}
