/*
 * Update of one secretary's salary setting for a year and month, with the same fields as the read
 * response: pay inputs, salary items, deductions, surplusages, services and an optional worked
 * shift.
 */
using VelraNo.Application.DTOs.Requests.Salary;
using VelraNo.Application.DTOs.Responses.AssistantSalary;
using VelraNo.Domain.Entities.SalarySetting;

namespace VelraNo.Application.DTOs.Requests.SecretarySalary;

public class UpdateSecretarySalarySettingRequest
{
    public int Year { get; set; }
    public int Month { get; set; }
    public int SecretaryId { get; set; }
    public long FixedDailyAmount { get; set; }
    public int TotalWorkedDays { get; set; }
    public decimal TotalOvertimeWorkedHours { get; set; }
    public long OvertimeAmountPerHour { get; set; }
    public decimal TotalWorkedHours { get; set; }
    public long AmountPerHour { get; set; }
    /// <summary>
    /// Deductions and Surplusages are plain sequences and reuse the assistant salary response
    /// types.
    /// </summary>
    public IEnumerable<GetAssistantDeductionResponse> Deductions { get; set; }
    public IEnumerable<GetAssistantSurplusageResponse> Surplusages { get; set; }
    /// <summary>
    /// Services alone among the collections is marked nullable, so it may be left out.
    /// </summary>
    public ICollection<SecretarySalaryServiceResponse>? Services { get; set; }
    public List<MonthlySalaryItemResponseDto> MonthlySalary { get; set; }
    public WorkedShiftModel? WorkedShift { get; set; }
}
