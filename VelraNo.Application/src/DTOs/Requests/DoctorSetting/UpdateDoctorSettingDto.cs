/*
 * Updates a doctor's visit settings: four on/off switches and the vital sign setting, whose type
 * is taken from the response DTOs.
 */
namespace VelraNo.Application.DTOs.Requests.DoctorSetting;

public class UpdateDoctorSettingDto
{
    public int DoctorId { get; set; }
    public bool LoadPatientPicturesInVisit { get; set; }
    public bool ElectronicPrescribe { get; set; }
    public bool ShowPatientSummaryBeforeVisit { get; set; }
    public bool UseLightPenForVisit { get; set; }
    public VelraNo.Application.DTOs.Responses.DoctorSetting.DoctorVitalSignSettingForResponse DoctorVitalSign { get; set; }
}
