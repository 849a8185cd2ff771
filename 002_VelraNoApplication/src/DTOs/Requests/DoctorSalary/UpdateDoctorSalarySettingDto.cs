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
    public float HolidaysIncreasePercent { get; set; }
    public decimal HolidaysAmountPerHour { get; set; }
    public long FixedDailyAmount { get; set; }
    public long OvertimeAmountPerHour { get; set; }
    public long AmountPerHour { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public List<CenterServiceShareDto> CenterServices { get; set; }
    /// <summary>
    /// The month's deduction and surplusage amounts; null or zero leaves the stored ones as they are.
    /// </summary>
    public decimal? Deductions { get; set; }
    public decimal? Surplusages { get; set; }
    public List<MonthlySalaryItemResponseDto> MonthlySalary { get; set; }
    public WorkedShiftModel? WorkedShift { get; set; }
    public SalaryShareParticipation? ShareParticipation { get; set; }

    /// <summary>
    /// The doctor's share of one service (Id is the service detail id), as DoctorCenterService holds it.
    /// </summary>
    public class CenterServiceShareDto
    {
        public int Id { get; set; }
        public long? DoctorShare { get; set; }
        public decimal? DoctorSharePercent { get; set; }
        public int? HolidayDoctorSharePercent { get; set; }
        public long? HolidayDoctorShare { get; set; }
    }
}
