/*
 * Salary contract: registering and reading work times, and monthly salary items as select-list
 * entries. The insured and tax lists share one request type and one response type.
 */
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Requests.Salary;
using VelraNo.Application.DTOs.Responses.DoctorSalary;
using VelraNo.Application.Helpers;
using Microsoft.AspNetCore.Http;

namespace VelraNo.Application.Contracts.Services;

public interface ISalaryService
{
    Task RegisterWorkTimesAsync(RegisterWorkTimeRequest request);
    Task<GetWorkTimesResponse> GetWorkTimesAsync(GetWorkTimeRequestParams request);
    Task<IEnumerable<SelectListItemDto>> GetMonthlySalaryItemsAsync();
    Task<GetInsuredAndTaxListResponse> GetInsuredListAsync(GetInsuredAndTaxListRequestParams request);
    Task<GetInsuredAndTaxListResponse> GetTaxListAsync(GetInsuredAndTaxListRequestParams request);
    /// <summary>
    /// Imports salary from an uploaded Excel file for the given year and month, and returns a
    /// string.
    /// </summary>
    Task<string> ImportSalaryFromExcelAsync(IFormFile excelFile,int year,int month);
}
