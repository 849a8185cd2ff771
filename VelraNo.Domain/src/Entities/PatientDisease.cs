using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// Many-to-many link between a patient and a disease, optionally recorded at a reception.
/// </summary>
public class PatientDisease : BaseEntity
{
    public int PatientId { get; set; }
    public int DiseaseId { get; set; }
    public int? ReceptionId { get; set; }
    [MaxLength(1000)]
    public string Description { get; set; }
    public Patient Patient { get; set; }
    public Disease Diseases { get; set; }
    public Reception Reception { get; set; }
}
