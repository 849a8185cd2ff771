/*
 * Shift pay inputs for doctor salaries. They cover per-shift amounts with hourly night and holiday
 * rates, and per-shift participation percentages, with a second set for assistants. They also
 * cover counts of worked shifts and hours.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.DoctorSalary;

public class WorkedShiftAmountDto
{
    /// <summary>
    /// Though typed long, values above int.MaxValue fail the range, and negatives fail too.
    /// </summary>
    [Range(0, int.MaxValue)]
    public long MorningAmount { get; set; }

    [Range(0, int.MaxValue)]
    public long EveningAmount { get; set; }

    [Range(0, int.MaxValue)]
    public long NightAmount { get; set; }

    [Range(0, int.MaxValue)]
    public decimal NightAmountPerHour { get; set; }

    [Range(0, int.MaxValue)]
    public decimal HolidaysAmountPerHour { get; set; }
}
/// <summary>
/// Percentages are nullable and carry no range check here.
/// </summary>
public class SalaryShareParticipationDto
{
    public int? PercentagePerMorningShift { get; set; }
    public int? PercentagePerEveningShift { get; set; }
    public int? PercentagePerNightShift { get; set; }
}

/// <summary>
/// Adds a second percentage per shift alongside the inherited first set.
/// </summary>
public class AssistantSalaryShareParticipationDto : SalaryShareParticipationDto
{
    public int? SecondPercentagePerMorningShift { get; set; }
    public int? SecondPercentagePerEveningShift { get; set; }
    public int? SecondPercentagePerNightShift { get; set; }
}
/// <summary>
/// Counts and hours must be zero or more; hours are decimal, so partial hours are allowed.
/// </summary>
public class WorkedShiftCountDto
{
    [Range(0, int.MaxValue)]
    public int MorningShiftCount { get; set; }

    [Range(0, int.MaxValue)]
    public int EveningShiftCount { get; set; }

    [Range(0, int.MaxValue)]
    public int NightShiftCount { get; set; }

    [Range(0, int.MaxValue)]
    public decimal NightShiftHour { get; set; }

    [Range(0, int.MaxValue)]
    public decimal HolidayHour { get; set; }
}
