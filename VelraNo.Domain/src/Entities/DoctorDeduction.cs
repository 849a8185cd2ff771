using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// Applies a deduction to a doctor for a given year and month, either as a percent or as a fixed
/// amount.
/// </summary>
public class DoctorDeduction : BaseCenterEntity
{
    public int DoctorId { get; set; }
    public Doctor Doctor { get; set; }
    /// <summary>
    /// Null on a manual row (IsManualFactor), which carries its own title and description.
    /// </summary>
    public int? DeductionId { get; set; }
    public string? DeductionTitle { get; set; }
    public string? DeductionDescription { get; set; }
    public bool Enabled { get; set; } = true;
    public bool IsManualFactor { get; set; }
    public Deduction Deduction { get; set; }
    public float DeductionPercent { get; set; }
    public long DeductionAmount { get; set; }
    public bool IsFixed { get; set; }
    /// <summary>
    /// A Month of 0 makes the row apply to every month of Year.
    /// </summary>
    public int Year { get; set; }
    /// <summary>
    /// if Month == 0 => means all months
    /// </summary>
    public int Month { get; set; }
    /// <summary>
    /// Optional bounds that can narrow the period further.
    /// </summary>
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
}
