/*
 * Carries one assistant's salary setting for a Year and Month. It holds the hourly, overtime,
 * fixed daily and holiday rates, the center services, deductions and surplusages, and the monthly
 * salary items, along with worked-shift and share-participation data.
 */
using VelraNo.Application.DTOs.Requests.Assistant;
using VelraNo.Application.DTOs.Requests.Salary;
using VelraNo.Domain.Entities.SalarySetting;

namespace VelraNo.Application.DTOs.Responses.AssistantSalary;

public class UpdateAssistantSalarySettingDto
{
    public int Year { get; set; }
    public int Month { get; set; }
    public int AssistantId { get; set; }
    /// <summary>
    /// HolidaysIncreasePercent is a float and HolidaysAmountPerHour is a decimal, while the other
    /// amounts are long.
    /// </summary>
    public float HolidaysIncreasePercent { get; set; }
    public decimal HolidaysAmountPerHour { get; set; }
    public long FixedDailyAmount { get; set; }
    public long OvertimeAmountPerHour { get; set; }
    public long AmountPerHour { get; set; }
    public IEnumerable<AssistantCenterServiceDto> CenterServices { get; set; }
    public IEnumerable<GetAssistantDeductionResponse> Deductions { get; set; }
    public IEnumerable<GetAssistantSurplusageResponse> Surplusages { get; set; }
    public List<MonthlySalaryItemResponseDto> MonthlySalary { get; set; }
    /// <summary>
    /// WorkedShift and ShareParticipation are nullable, so either may be absent.
    /// </summary>
    public WorkedShiftModel? WorkedShift { get; set; }
    public AssistantSalaryShareParticipation? ShareParticipation { get; set; }
}
