/*
 * Owned record of morning, evening and night shift counts, night and holiday hours, and per-shift
 * amounts and hourly rates, held by the salary settings as WorkedShift.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities.SalarySetting;
/// <summary>
/// تعداد شیفت های کاری
/// </summary>
[Owned]
public class WorkedShiftModel
{
    /// <summary>
    /// Each bound here runs from 0 to int.MaxValue, so a negative count fails validation.
    /// </summary>
    [Range(0, int.MaxValue)]
    public int MorningShiftCount { get; set; }
    [Range(0, int.MaxValue)]
    public int EveningShiftCount { get; set; }
    [Range(0, int.MaxValue)]
    public int NightShiftCount { get; set; }

    /// <summary>
    /// Hours are decimal, so a fractional value such as 1.5 is allowed while the lower bound still
    /// rejects negatives.
    /// </summary>
    [Range(0, int.MaxValue)]
    public decimal NightShiftHour { get; set; }

    [Range(0, int.MaxValue)]
    public decimal HolidayHour { get; set; }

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
