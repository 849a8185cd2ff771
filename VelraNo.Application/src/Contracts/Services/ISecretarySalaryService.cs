/*
 * Secretary salary contract: a summary with its Excel export, a receipt per secretary, year and
 * month, and reading and updating settings.
 */
using VelraNo.Application.DTOs.Requests.SecretarySalary;
using VelraNo.Application.DTOs.Responses.Doctor;

namespace VelraNo.Application.Contracts.Services;

public interface ISecretarySalaryService
{
    Task<GetSecretarySalarySummaryResponse> GetSummaryAsync(GetSecretarySalarySummaryRequest request);
    Task<GetSalaryReceiptResponse> GetReceiptAsync(int secretaryId,int year,int month);
    Task UpdateSettingAsync(UpdateSecretarySalarySettingRequest request);
    /// <summary>
    /// Copies the settings given as a DTO to the secretary identified by secretaryTargetId.
    /// </summary>
    Task CopySettingToAnotherSecretary(int secretaryTargetId, SecretarySalarySettingRequestDto request);
    Task<GetSecretarySalarySettingResponse> GetSettingAsync(GetSecretarySalarySettingRequest request);
    Task<MemoryStream> GetSecretarySalarySummaryExportToExcelAsync(GetSecretarySalarySummaryRequest request);
}
