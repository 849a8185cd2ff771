/*
 * Handles assistant salaries. It updates, reads and copies an assistant's salary settings to
 * another assistant, computes the salary, and builds summaries. It also exports a summary to Excel
 * and fetches the salary receipt for one year and month. The summary and its Excel export take the
 * same request type, so the export covers the same filter as the summary.
 */
using VelraNo.Application.DTOs.Requests.AsssistantSalary;
using VelraNo.Application.DTOs.Responses.AssistantSalary;
using VelraNo.Application.DTOs.Responses.Doctor;

namespace VelraNo.Application.Contracts.Services;

public interface IAssistantSalaryService
{
    Task UpdateAssistantSalarySettingAsync(UpdateAssistantSalarySettingDto request);
    Task CopySettingsToAnotherAssistant(int assistantTargetId, AssistantSalarySettingRequestDto request);
    Task<GetAssistantSalaryResponse> GetAssistantSalaryAsync(GetAssistantSalaryParams parameters);
    Task<GetAssistantSalarySettingResponse> GetAssistantSalarySettingAsync(GetAssistantSalarySettingParams request);
    Task<GetAssistantSalarySummaryResponse> GetAssistantSalarySummaryAsync(GetAssistantSalarySummaryRequest request);
    /// <summary>
    /// Returns the workbook in a MemoryStream, which the caller then holds and must dispose.
    /// </summary>
    Task<MemoryStream> GetAssistantSalarySummaryExportToExcelAsync(GetAssistantSalarySummaryRequest request);
    Task<GetSalaryReceiptResponse> GetSalaryReceiptAsync(int assistantId, int year, int month);
}
