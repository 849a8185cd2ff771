/*
 * Employee salary contract: a summary from a request object, a receipt for one employee in a given
 * year and month, and reading and updating salary settings.
 */
using VelraNo.Application.DTOs.Requests.EmployeeSalary;
using VelraNo.Application.DTOs.Responses.Doctor;


namespace VelraNo.Application.Contracts.Services;

public interface IEmployeeSalaryService
{
    Task<GetEmployeeSalarySummaryResponse> GetSummaryAsync(GetEmployeeSalarySummaryRequest request);
    Task<GetSalaryReceiptResponse> GetReceiptAsync(int employeeId, int year, int month);
    Task UpdateSettingAsync(UpdateEmployeeSalarySettingRequest request);
    Task<GetEmployeeSalarySettingResponse> GetSettingAsync(GetEmployeeSalarySettingRequest request);

}
