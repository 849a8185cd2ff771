/*
 * Saves a doctor's salary setting for one month and date range: hourly, daily, overtime and
 * holiday rates, a center calculation flag, and the lists of center service shares, deductions,
 * surplusages and month items, plus optional shift and share data.
 */
using VelraNo.Application.DTOs.Requests.Salary;
using VelraNo.Application.DTOs.Responses.AssistantSalary;
using VelraNo.Domain.Entities.SalarySetting;

namespace VelraNo.Application.DTOs.Requests.DoctorSalary;

public class UpdateDoctorSalarySettingDto
{
    public int DoctorSalarySettingId { get; set; }
    public bool IsNeedCenterCalculate { get; set; }
    public int Year { get; set; }
    public int Month { get; set; }
    public int DoctorId { get; set; }
    /// <summary>
    /// HolidaysIncreasePercent is a float and HolidaysAmountPerHour a decimal, unlike the long
    /// amounts beside them, so these two can hold fractions.
    /// </summary>
    public float HolidaysIncreasePercent { get; set; }
    public decimal HolidaysAmountPerHour { get; set; }
    public long FixedDailyAmount { get; set; }
    public long OvertimeAmountPerHour { get; set; }
    public long AmountPerHour { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public List<DoctorCenterServiceShareDto> CenterServices { get; set; }
    public IEnumerable<GetAssistantDeductionResponse> Deductions { get; set; }
    public IEnumerable<GetAssistantSurplusageResponse> Surplusages { get; set; }
    public List<MonthlySalaryItemResponseDto> MonthlySalary { get; set; }
    public WorkedShiftModel? WorkedShift { get; set; }
    public SalaryShareParticipation? ShareParticipation { get; set; }
}
