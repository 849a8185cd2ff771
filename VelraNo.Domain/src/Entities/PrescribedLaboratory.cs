using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A laboratory test prescribed at a reception.
/// </summary>
public class PrescribedLaboratory : BaseEntity
{
    public int ReceptionId { get; set; }
    public int? InsuranceId { get; set; }
    [MaxLength(100)]
    public string LoincCode { get; set; }
    public Reception Reception { get; set; }
    public Insurance Insurance { get; set; }
}
