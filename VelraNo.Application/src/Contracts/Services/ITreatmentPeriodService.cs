/*
 * Contract for physiotherapy treatment periods: the periods, their times and the services on those
 * times are added, updated and deleted, alongside lists, select lists of grades and occlusion
 * types, an SMS to a patient and a paged report.
 */
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Application.DTOs.Requests.TreatmentPeriod;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Application.DTOs.Responses.TreatmentPeriod;

namespace VelraNo.Application.Contracts.Services;

public interface ITreatmentPeriodService
{
    Task<TreatmentPeriod> AddAsync(AddTreatmentPeriodDto request);
    Task UpdateAsync(UpdateTreatmentPeriodDto request);
    Task<IEnumerable<GetTreatmentPeriodResponse>> GetAsync(GetTreatmentPeriodParameters getTreatmentPeriodParameters);
    /// <summary>
    /// Needs a base URL string in addition to the SMS params, and reports its outcome as a bool.
    /// </summary>
    Task<bool> SendSmsToPatientAsync(SendSmsTreatmentPeriodParameters getTreatmentPeriodParameters, string baseUrl);
    Task UpdateTreatmentPeriodTimeAsync(UpdateTreatmentPeriodTimesDto updateTreatmentPeriodDto);
    Task DeleteAsync(int id);
    Task AddTreatmentPeriodTimesAsync(AddTreatmentPeriodTimesDto addTreatmentPeriodTimes);
    Task UpdateTreatmentPeriodTimeServicesAsync(AddTreatmentPeriodTimeServiceRangeDto addTreatmentPeriodTimes);
    Task DeleteTreatmentPeriodTimeAsync(int id);
    IEnumerable<SelectListResponseDto> GetGrades();
    IEnumerable<SelectListResponseDto> GetOcclusionTypes();
    Task DeleteTreatmentPeriodTempTimesAsync(DeleteTreatmentTempTimeDto deleteTreatmentTempTimeDto);
    /// <summary>
    /// The only paged read here; GetAsync above returns a plain sequence.
    /// </summary>
    Task<PagedList<GetTreatmentReportResponse>> GetReportAsync(GetTreatmentReportParameters parameters);
}
