using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// Many-to-many link between a patient and an interest, optionally recorded at a reception.
/// </summary>
public class PatientInterests : BaseEntity
{
    public int PatientId { get; set; }
    public int InterestsId { get; set; }
    public int? ReceptionId { get; set; }
    [MaxLength(1000)]
    public string Description { get; set; }
    public Patient Patient { get; set; }
    public Interests Interests { get; set; }
    public Reception Reception { get; set; }
}
