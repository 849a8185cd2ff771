using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A patient's running balance in one center.
/// </summary>
public class PatientBalance : BaseCenterEntity
{
    public int PatientId { get; set; }
    public long Balance { get; set; }
    public Patient Patient { get; set; }
}
