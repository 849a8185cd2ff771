/*
 * Owned value with a nullable percentage for each of the morning, evening and night shifts.
 */
using Microsoft.EntityFrameworkCore;
namespace VelraNo.Domain.Entities.SalarySetting;
[Owned]
public class SalaryShareParticipation
{
    public int? PercentagePerMorningShift { get; set; }
    public int? PercentagePerEveningShift { get; set; }
    public int? PercentagePerNightShift { get; set; }
}
