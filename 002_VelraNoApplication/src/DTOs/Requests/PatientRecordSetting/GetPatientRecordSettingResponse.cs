namespace VelraNo.Application.DTOs.Requests.PatientRecordSetting;

public class GetPatientRecordSettingResponse
{
    public string VitalSignFields { get; set; }
    public string TextLaboratoryFields { get; set; }
    public int LaboratoryGroupId { get; set; }
}
