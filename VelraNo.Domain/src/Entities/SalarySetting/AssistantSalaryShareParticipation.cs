/*
 * Owned type that extends the base shift percentages with a nullable second percentage for each of
 * the morning, evening and night shifts.
 */
using Microsoft.EntityFrameworkCore;
namespace VelraNo.Domain.Entities.SalarySetting;
[Owned]
public class AssistantSalaryShareParticipation : SalaryShareParticipation
{
    public int? SecondPercentagePerMorningShift { get; set; }
    public int? SecondPercentagePerEveningShift { get; set; }
    public int? SecondPercentagePerNightShift { get; set; }
}
