/*
 * EF Core owned type, so its nullable per-shift base percentage is stored inside its owner's
 * table.
 */
using Microsoft.EntityFrameworkCore;
namespace VelraNo.Domain.Entities;

[Owned]
public class CenterShareParticipation
{
    public int? BasePercentagePerShift { get; set; }
}
