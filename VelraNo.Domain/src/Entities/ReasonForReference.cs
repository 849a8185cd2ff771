/*
 * Defines a center's referral reason by title and optional number, reachable from the receptions,
 * patients, treatment periods, medical certificates and drug and paraclinic prescription groups
 * that cite it.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.DoctorReasonForReference;
using VelraNo.Domain.Entities.Physiotherapy;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A reason a patient is referred, defined per center.
/// </summary>
public class ReasonForReference : BaseCenterEntity
{
    [MaxLength(200)]
    public string Title { get; set; }
    /// <summary>
    /// Nullable, so a reason may be stored without any number.
    /// </summary>
    public int? CustomId { get; set; }
    public ICollection<Reception> Receptions { get; set; }
    public ICollection<Patient> Patients { get; set; }
    public ICollection<TreatmentPeriod> TreatmentPeriods { get; set; }
    public ICollection<MedicalCertificate> MedicalCertificates { get; set; }
    public ICollection<PrescribeGroupDrug> PrescribeGroupDrugs { get; set; }
    public ICollection<PrescribeGroupParaClinic> PrescribeGroupParaClinics { get; set; }
}
