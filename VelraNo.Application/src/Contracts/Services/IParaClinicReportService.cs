/*
 * Declares the paraclinic report operations: create, update, paged search and delete, plus a paged
 * list of patients waiting for a report and a way to take a patient off that list.
 */
using VelraNo.Application.DTOs.Requests.ParaClinicReport;
using VelraNo.Application.DTOs.Responses.CenterParaClinicReportSetting;
using VelraNo.Application.DTOs.Responses.ParaClinicReport;
using VelraNo.Domain.Entities;
using VelraNo.Services.Responses.PagedList;
using System.Threading.Tasks;

namespace VelraNo.Application.Contracts.Services;

public interface IParaClinicReportService
{
    Task<ParaClinicReport> AddAsync(AddParaClinicReportDto request);
    Task UpdateAsync(UpdateParaClinicReportDto request);
    Task<PagedList< GetParaClinicReportResponse>> GetAsync(GetParaClinicReportParams request);
    Task DeleteAsync(int id);
    Task<PagedList<GetWaitingForReportPatientsResponse>> GetPatientsWaitingForReportAsync(GetPatientsWaitingForReportParams baseCenterDto);
    /// <summary>
    /// Sends an SMS for the report with this id and returns a success flag.
    /// </summary>
    Task<bool> SendParaClinicReportSmsAsync(int id);
    Task RemoveFromWaitingReportAsync(RemoveFromWaitingFoReportDto removeFromWaiting);
    /// <summary>
    /// Returns the report as a byte array; the caller decides whether to include the header and may
    /// pass null for either signer id.
    /// </summary>
    Task<byte[]> DownloadReportAsync(int id, bool includeHeader, int? signerDoctorId, int? signerExternalDoctorId);
}
