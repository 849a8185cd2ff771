/*
 * One surplusage row for a doctor in a given Year and Month. It either points to a Surplusage
 * definition or, when IsManualFactor is set, stands alone; in that case the Surplusage navigation
 * stays null despite default!. It holds a percent, an amount, an IsFixed flag and an Enabled flag
 * that starts true.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities;

public class DoctorSurplusage : BaseCenterEntity
{
    public int DoctorId { get; set; }
    /// <summary>
    /// Null on a manual row (IsManualFactor), which carries its own title and description.
    /// </summary>
    public int? SurplusageId { get; set; }
    public string? SurplusageTitle { get; set; }
    public string? SurplusageDescription { get; set; }
    public bool Enabled { get; set; } = true;
    public bool IsManualFactor { get; set; }
    public float SurplusagePercent { get; set; }
    public long SurplusageAmount { get; set; }
    public int Year { get; set; }
    public int Month { get; set; }
    public bool IsFixed{ get; set; }
    

    public Doctor Doctor { get; set; } = default!;
    public Surplusage Surplusage { get; set; } = default!;
}
