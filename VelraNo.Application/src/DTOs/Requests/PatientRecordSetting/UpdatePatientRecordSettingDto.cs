/*
 * The same fields as the read response, plus the DoctorId that the settings belong to.
 */
namespace VelraNo.Application.DTOs.Requests.PatientRecordSetting;

public class UpdatePatientRecordSettingDto
{
    public int? LaboratoryGroupId { get; set; }
    public int DoctorId { get; set; }
    public List<string> TextLaboratoryFields { get; set; }
    public List<string> VitalSignFields { get; set; }
}
