/*
 * Two ways to compute user and center income from the same request DTO: one asynchronous, and one
 * synchronous that works from reception payment.
 */
using VelraNo.Application.DTOs.Requests.Reception;
using VelraNo.Application.DTOs.Requests.SalaryService;
using VelraNo.Application.DTOs.Responses.Salary;

namespace VelraNo.Application.Contracts.Services;

public interface ISalaryCalculatorService
{
    Task<CalculateUserAndCenterSalaryResponse> CalculateUserAndCenterIncome(CalculateUserAndCenterAmountDto request);
    CalculateUserAndCenterSalaryResponse CalculateUserAndCenterIncomeFromReceptionPayment(CalculateUserAndCenterAmountDto request);
}
