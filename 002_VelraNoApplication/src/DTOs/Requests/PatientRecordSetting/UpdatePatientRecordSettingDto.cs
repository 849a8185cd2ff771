namespace VelraNo.Application.DTOs.Requests.PatientRecordSetting;

public class UpdatePatientRecordSettingDto
{
    public int LaboratoryGroupId { get; set; }
    public int DoctorId { get; set; }
    public string TextLaboratoryFields { get; set; }
    public string VitalSignFields { get; set; }
}
