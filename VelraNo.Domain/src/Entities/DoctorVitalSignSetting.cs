/*
 * Fifteen show flags choosing which vital-sign fields appear, among them height, weight, blood
 * pressure with systolic and diastolic parts, BMI, the date and a comment. Every flag defaults to
 * false, and DoctorSetting holds this as DoctorVitalSign.
 */
namespace VelraNo.Domain.Entities;

public class DoctorVitalSignSetting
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
    public bool ShowSysBP { get; set; }
    public bool ShowDiasBP { get; set; }
    public bool ShowVitalSignDate { get; set; }
    public bool ShowComment { get; set; }
}
