/*
 * Returns an employee's rates next to the worked totals they go with: fixed daily amount with
 * worked days, overtime rate with overtime hours, hourly rate with worked hours, and the
 * deduction, surplusage, shift and share data.
 */
using VelraNo.Application.DTOs.Requests.Salary;
using VelraNo.Application.DTOs.Responses.AssistantSalary;
using VelraNo.Domain.Entities.SalarySetting;

namespace VelraNo.Application.DTOs.Requests.EmployeeSalary;

/// <summary>
/// An employee's month setting; MonthlySalary lists every month item with its saved amount or zero.
/// </summary>
public class GetEmployeeSalarySettingResponse
{
    public int EmployeeId { get; set; }
    public int Year { get; set; }
    public int Month { get; set; }
    public long FixedDailyAmount { get; set; }
    /// <summary>
    /// Worked days are whole numbers while worked and overtime hours are decimal, so partial hours
    /// are kept.
    /// </summary>
    public int TotalWorkedDays { get; set; }
    public decimal TotalOvertimeWorkedHours { get; set; }
    public long OvertimeAmountPerHour { get; set; }
    public decimal TotalWorkedHours { get; set; }
    public long AmountPerHour { get; set; }
    public List<MonthlySalaryItemResponseDto> MonthlySalary { get; set; }
    public List<GetAssistantDeductionResponse> Deductions { get; set; }
    public List<GetAssistantSurplusageResponse> Surplusages { get; set; }
    public WorkedShiftModel? WorkedShift { get; set; }
    public SalaryShareParticipation? ShareParticipation { get; set; }
}
