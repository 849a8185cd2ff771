/*
 * Mirrors GetEmployeeSalarySettingResponse field for field and adds the center fields of
 * BaseCenterDto, so a fetched setting's values map one to one onto this request; deductions and
 * surplusages reuse the assistant salary response types.
 */
using VelraNo.Application.DTOs.Requests.Salary;
using VelraNo.Application.DTOs.Responses.AssistantSalary;
using VelraNo.Domain.Entities.SalarySetting;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.DTOs.Requests.EmployeeSalary;

/// <summary>
/// An employee's month setting of the center it names: rates, worked totals, month items,
/// deductions, surplusages, shifts and shares.
/// </summary>
public class UpdateEmployeeSalarySettingRequest : BaseCenterDto
{
    public int EmployeeId { get; set; }
    public int Year { get; set; }
    public int Month { get; set; }
    public long FixedDailyAmount { get; set; }
    public int TotalWorkedDays { get; set; }
    public decimal TotalOvertimeWorkedHours { get; set; }
    public long OvertimeAmountPerHour { get; set; }
    public decimal TotalWorkedHours { get; set; }
    public long AmountPerHour { get; set; }
    /// <summary>
    /// MonthlySalary, Deductions and Surplusages are lists with no initializer, so they are null
    /// unless the caller sets them.
    /// </summary>
    public List<MonthlySalaryItemResponseDto> MonthlySalary { get; set; }
    public List<GetAssistantDeductionResponse> Deductions { get; set; }
    public List<GetAssistantSurplusageResponse> Surplusages { get; set; }
    public WorkedShiftModel? WorkedShift { get; set; }
    public SalaryShareParticipation? ShareParticipation { get; set; }
}
