/*
 * Declares two municipality reports, one for done services and one for used materials. Both are
 * built from GetMunicipalityReportParams and returned as a MemoryStream.
 */
using VelraNo.Application.DTOs.Requests.MunicipalityReport;

namespace VelraNo.Application.Contracts.Services;

public interface IMunicipalityReportService
{
	Task<MemoryStream> GetDoneServiceReportAsync(GetMunicipalityReportParams request);

	Task<MemoryStream> GetUsedMaterialsReportAsync(
		GetMunicipalityReportParams request);
}
