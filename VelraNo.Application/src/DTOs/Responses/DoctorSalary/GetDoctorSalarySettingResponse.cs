/*
 * Carries a doctor's salary settings: deduction and surplusage lists, monthly items, fixed daily,
 * hourly and overtime amounts, a holiday percent and hourly amount, an optional share
 * participation, and shift amounts.
 */
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Requests.Salary;
using VelraNo.Application.DTOs.Responses.AssistantSalary;
using VelraNo.Domain.Entities.SalarySetting;

namespace VelraNo.Application.DTOs.Responses.DoctorSalary;

public class GetDoctorSalarySettingResponse
{
    public IEnumerable<GetAssistantDeductionResponse> Deductions { get; set; }
    public IEnumerable<GetAssistantSurplusageResponse> Surplusages { get; set; }
    public List<MonthlySalaryItemResponseDto> MonthlySalary { get; set; }
    public float HolidaysIncreasePercent { get; set; }
    public decimal HolidaysAmountPerHour { get; set; }
    public long FixedDailyAmount { get; set; }
    public long OvertimeAmountPerHour { get; set; }
    public long AmountPerHour { get; set; }
    public SalaryShareParticipation? ShareParticipation { get; set; }
    public WorkedShiftAmountDto WorkedShift { get; set; }
    /// <summary>
    /// ServicesAmounts, DepartmentsAmounts and WorkedShifts are plain strings; this type does not
    /// fix their structure.
    /// </summary>
    public string ServicesAmounts { get; set; }
    public string DepartmentsAmounts { get; set; }
    public string WorkedShifts { get; set; }
}
