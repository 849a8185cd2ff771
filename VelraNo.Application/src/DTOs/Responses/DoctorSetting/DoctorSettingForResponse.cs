/*
 * Carries a doctor's visit settings: four on-off options and a nested vital-sign display setting.
 */
namespace VelraNo.Application.DTOs.Responses.DoctorSetting;

public class DoctorSettingForResponse
{
    public int DoctorId { get; set; }
    public bool LoadPatientPicturesInVisit { get; set; }
    public bool ElectronicPrescribe { get; set; }
    public bool ShowPatientSummaryBeforeVisit { get; set; }
    public bool UseLightPenForVisit { get; set; }
    /// <summary>
    /// This object is not created by default, so it stays null until set.
    /// </summary>
    public DoctorVitalSignSettingForResponse DoctorVitalSign { get; set; }
}
