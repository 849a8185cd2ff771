using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// Which laboratory and vital-sign fields a doctor shows in the patient record, per center.
/// </summary>
public class PatientRecordSetting : BaseCenterEntity
{
    public int? DoctorId { get; set; }
    public int? LaboratoryGroupId { get; set; }
    /// <summary>
    /// Property names of TextLaboratoryValue to show; names that match no property are skipped.
    /// </summary>
    public List<string> TextLaboratoryFields { get; set; }
    /// <summary>
    /// Property names of VitalSign to show; names that match no property are skipped.
    /// </summary>
    public List<string> VitalSignFields { get; set; }
    public Doctor Doctor { get; set; }
}
