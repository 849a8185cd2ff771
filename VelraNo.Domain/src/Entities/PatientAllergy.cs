using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// Links a patient to an allergy group and sign, optionally recorded at a reception.
/// </summary>
public class PatientAllergy : BaseEntity
{
    public int PatientId { get; set; }
    public int? AllergiesGroupId { get; set; }
    public int? AllergiesSignId { get; set; }
    public int? ReceptionId { get; set; }
    public string Comment { get; set; }
    public Patient Patient { get; set; }
    public AllergiesGroup AllergiesGroup { get; set; }
    public AllergiesSign AllergiesSign { get; set; }
    public Reception Reception { get; set; }
}
