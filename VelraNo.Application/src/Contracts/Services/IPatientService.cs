/*
 * Declares the main patient contract: create, edit and delete patients, and look them up by id,
 * national code, archive code, custom id or user id. It also covers insurance, balances, debt
 * settlement and payouts, SMS phones and bulk SMS, fingerprints, images, visit summaries,
 * financial history, Excel import and export, and cache invalidation. Single-patient lookups
 * return nullable responses.
 */
using DNTPersianUtils.Core;
using Microsoft.AspNetCore.Http;
using VelraNo.Application.DTOs.Requests.CustomId;
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Application.DTOs.Responses.Patient;
using VelraNo.Domain.Entities;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services;

public interface IPatientService
{
    /// <summary>
    /// Returns a tuple of a nullable entity and an int id, so callers must check the entity for
    /// null before using it.
    /// </summary>
    Task<(Patient?, int id)> AddAsync(CreatePatientDto createPatientDto);
    Task<bool> FixDupplicatePatientAsync();

    Task UpdateAsync(EditPatientDto editPatientDto);

    Task<PagedList<PatientListResponse>> GetAsync(SearchPatientDto request);

    /// <summary>
    /// Overloads GetAsync: an int id yields one nullable patient, while a SearchPatientDto yields a
    /// page.
    /// </summary>
    Task<SinglePatientResponse?> GetAsync(int id);

    Task<SinglePatientResponse?> GetByNationalCodeAsync(string nationalCode);

    Task<SinglePatientResponse?> GetByArchiveCodeAsync(GetPatientByArchiveCodeDto dto);

    Task<SinglePatientResponse?> GetByCustomIdAsync(GetByCustomIdParams getByCustomIdParams);

    Task DeleteAsync(int id);

    Task UpdatePatientInsuranceAsync(UpdatePatientInsuranceDto updatePatientInsuranceDto);

    Task<IEnumerable<GetVisitSummaryResponse>> GetVisitSummaryAsync(GetVisitSummaryDto request);

    Task<List<string>> GetImages(int[] ids);

    Task DebtSettlementAsync(PatientDebtSettlementDto debtSettlementDto);

    Task<long> GetPatientBalanceAsync(GetPatientBalanceDto dto);

    Task<SinglePatientResponse?> GetByUserIdAsync(int userId);

    Task PayToPatientAsync(PayToPatientDto payToPatientDto);

    /// <summary>
    /// Both SMS lookups take a center DTO and a nullable doctor id, and their result sequence is
    /// itself nullable.
    /// </summary>
    Task<IEnumerable<GetAllSmsPhonesResponseDto>?> GetAllSmsPhones(BaseCenterDto baseCenterDto, int? doctorId);

    Task<IEnumerable<GetAllSmsPatientResponseDto>?> GetAllSmsPatients(BaseCenterDto baseCenterDto, int? doctorId);

    /// <summary>
    /// Takes the same SearchPatientDto as the paged GetAsync and returns the file in a
    /// MemoryStream.
    /// </summary>
    Task<MemoryStream> ExportToExcel(SearchPatientDto searchPatient);

    Task<IEnumerable<GetPatientWithFingerPrintResponse>> GetPatientWithFingerPrintAsync();

    Task UpdateFingerPrintAsync(UpdatePatientFingerPrintRequestDto request);
    
    /// <summary>
    /// The only synchronous member of this interface, and it returns nothing.
    /// </summary>
    void InvalidateGetPatientCache();
    
    Task<string?> GetMaxArchiveCodeAsync();

    Task<SendBulkSmsResult> SendBulkSmsAsync(SendBulkSmsDto request);

    Task<PagedList<GetPatientFinancialHistoryResponse>> GetPatientFinancialHistoryAsync(GetPatientFinancialHistoryRequest request);
    /// <summary>
    /// Takes the upload as an ASP.NET Core IFormFile and gives a nullable string as its only
    /// result.
    /// </summary>
    Task<string?> ImportPatientFromExcelAsync(IFormFile excelFile);
    Task<string?> GetSmsPhoneByPatientId(int patientId);

}
