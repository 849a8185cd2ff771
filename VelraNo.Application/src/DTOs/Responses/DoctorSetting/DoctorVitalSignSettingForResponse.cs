/*
 * Each flag turns the display of one vital sign or field on or off. All of them default to false.
 */
namespace VelraNo.Application.DTOs.Responses.DoctorSetting;

/// <summary>
/// Which vital signs the doctor's visit page shows.
/// </summary>
public class DoctorVitalSignSettingForResponse
{
    public bool ShowHeight { get; set; }
    public bool ShowWeight { get; set; }
    public bool ShowBloodPressure { get; set; }
    public bool ShowBloodGlucose { get; set; }
    public bool ShowBodyTemperature { get; set; }
    public bool ShowPulse { get; set; }
    public bool ShowTriglyceride { get; set; }
    public bool ShowBreathingRate { get; set; }
    public bool ShowAroundTheHead { get; set; }
    public bool ShowWaist { get; set; }
    public bool ShowBMI { get; set; }
    /// <summary>
    /// ShowSysBP and ShowDiasBP are separate from ShowBloodPressure, and each is set on its own.
    /// </summary>
    public bool ShowSysBP { get; set; }
    public bool ShowDiasBP { get; set; }
    public bool ShowVitalSignDate { get; set; }
    public bool ShowComment { get; set; }
}
