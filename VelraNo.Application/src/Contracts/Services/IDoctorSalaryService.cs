/*
 * Declares doctor salary operations: monthly salary settings, the salary itself, a receipt, a
 * summary, and manual share amount changes. Doctor share of assistant services is covered as a
 * setting, a detail report and a group report. The group report and the summary also come as Excel
 * exports returned as MemoryStream. Settings can be read and saved through two method pairs, which
 * share parameter and response types: the Async pair and the GetDoctorSalarySetting/AddOrUpdate
 * pair.
 */
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Responses.Doctor;
using VelraNo.Application.DTOs.Responses.DoctorSalary;
using VelraNo.Application.DTOs.Responses.Report;

using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services
{
    public interface IDoctorSalaryService
    {
        Task UpdateDoctorSalarySettingAsync(UpdateDoctorSalarySettingDto request);
        /// <summary>
        /// Takes the target doctor id separately from the settings DTO, whereas
        /// CopySalarySettingAsync takes a single request DTO.
        /// </summary>
        Task CopySettingsToAnotherDoctor(int doctorTargetId, DoctorSalarySettingRequestDto request);
        Task<GetDoctorSalaryResponse> GetDoctorSalaryAsync(GetDoctorSalaryParams parameters);
        Task<GetDoctorSalarySettingResponse> GetDoctorSalarySettingAsync(GetDoctorSalarySettingParams request);
        Task UpdateDoctorShareOfAssistantServicesSettingAsync(UpdateDoctorShareOfAssistantDto request);
        /// <summary>
        /// assistantId is nullable and may be passed as null, while doctorId is required.
        /// </summary>
        Task<List<GetDoctorShareOfAssistantServiceResponse>> GetDoctorShareOfAssistantServicesSettingAsync(int doctorId, int? assistantId);
        Task<PagedList<GetDoctorShareAmountOfAssistantServiceReportResponseDetails>> GetDoctorShareOfAssistantServicesAsync(GetDoctorShareAmountOfAssistantsServicesReportParams request);
        Task<GetDoctorShareAmountOfAssistantServiceGroupReportResponse> GetDoctorShareOfAssistantServicesGroupAsync(GetDoctorShareAmountOfAssistantsServicesGroupReportParams request);
        Task<MemoryStream> GetDoctorShareOfAssistantServicesGroupExportToExcelAsync(GetDoctorShareAmountOfAssistantsServicesGroupReportParams request);
        /// <summary>
        /// Takes the doctor, year and month as plain ints rather than a request DTO.
        /// </summary>
        Task<GetSalaryReceiptResponse> GetSalaryReceiptAsync(int doctorId, int year, int month);
        Task CopySalarySettingAsync(CopyDoctorSalarySettingDto request);
        Task<GetDoctorSalarySummary> GetDoctorSalarySummaryAsync(GetDoctorSalarySummaryRequest request);
        Task<MemoryStream> GetDoctorSalarySummaryExportToExcelAsync(GetDoctorSalarySummaryRequest request);
        Task ChangeDoctorShareAmountAsync(ChangeDoctorShareAmountDto request);
        /// <summary>
        /// The month's setting with the doctor's deductions, surplusages and every salary item (0 when unset), also when no setting is saved.
        /// </summary>
        Task<GetDoctorSalarySettingResponse> GetDoctorSalarySetting(GetDoctorSalarySettingParams request);
        /// <summary>
        /// Saves the month's setting, creating it when missing, and replaces the month's deductions and surplusages.
        /// </summary>
        Task AddOrUpdate(UpdateDoctorSalarySettingDto request);
    }
}
