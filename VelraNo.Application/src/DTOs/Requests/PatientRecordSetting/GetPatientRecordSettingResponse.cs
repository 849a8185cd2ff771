/*
 * Lists of vital sign and text laboratory field names, plus an optional laboratory group id.
 */
namespace VelraNo.Application.DTOs.Requests.PatientRecordSetting;

public class GetPatientRecordSettingResponse
{
    public List<string> VitalSignFields { get; set; }
    public List<string> TextLaboratoryFields { get; set; }
    public int? LaboratoryGroupId { get; set; }
}
