using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A span of special dates of a doctor in a center, listed with the doctor's reserve times.
/// </summary>
public class CenterSpecialDate : BaseCenterEntity
{
    public int? DoctorId { get; set; }
    public Doctor Doctor { get; set; }
    public DateTime DateFrom { get; set; }
    public DateTime DateTo { get; set; }
    public bool IsActive { get; set; } = true;
}
