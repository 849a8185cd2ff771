using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// Which laboratory and vital-sign fields a doctor shows in the patient record, per center.
/// </summary>
public class PatientRecordSetting : BaseCenterEntity
{
    public int? DoctorId { get; set; }
    public int? LaboratoryGroupId { get; set; }
    public string TextLaboratoryFields { get; set; }
    public string VitalSignFields { get; set; }
    public Doctor Doctor { get; set; }
}
