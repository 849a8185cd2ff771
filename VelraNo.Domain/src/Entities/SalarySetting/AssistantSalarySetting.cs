/*
 * Salary settings for one assistant in a given Year and Month, holding holiday, fixed daily,
 * overtime and hourly rates with worked-day and worked-hour totals, a list of per-item monthly
 * amounts, and optional owned shift counts.
 */
using VelraNo.Domain.Common;
using System.Collections.Generic;

namespace VelraNo.Domain.Entities.SalarySetting;
public class AssistantSalarySetting : BaseCenterEntity
{
    public int AssistantId { get; set; }
    public int Year { get; set; }
    public int Month { get; set; }
    public float HolidaysIncreasePercent { get; set; }
    public decimal HolidaysAmountPerHour { get; set; }
    public long FixedDailyAmount { get; set; }
    public List<MonthSalarySetting> MonthSalary { get; set; }
    public int TotalWorkedDays { get; set; }
    public decimal TotalOvertimeWorkedHours { get; set; }
    public long OvertimeAmountPerHour { get; set; }
    public decimal TotalWorkedHours { get; set; }
    public long AmountPerHour { get; set; }

    public User Assistant { get; set; }
    public WorkedShiftModel? WorkedShift { get; set; }

    /// <summary>
    /// Uses the assistant subtype, which adds second percentages per shift.
    /// </summary>
    public AssistantSalaryShareParticipation? ShareParticipation { get; set; }
}
