/*
 * One vital signs record for a patient, taken by a doctor, optionally at a clinic or office. Each
 * measurement is nullable, so any subset of them may be sent.
 */
namespace VelraNo.Application.DTOs.Requests.VitalSign;

public class AddVitalSignDto
{
    public DateTime? VitalSignDate { get; set; }
    public int PatientId { get; set; }
    public int DoctorId { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public float? Height { get; set; }
    public float? Weight { get; set; }
    public float? BloodPressure { get; set; }
    public int? BloodGlucose { get; set; }
    public float? BodyTemperature { get; set; }
    public int? Pulse { get; set; }
    public int? Triglyceride { get; set; }
    public int? BreathingRate { get; set; }
    public float? AroundTheHead { get; set; }
    public int? Waist { get; set; }
    /// <summary>
    /// BMI is sent as its own value next to height and weight. Nothing here derives it from them.
    /// </summary>
    public float? BMI { get; set; }
    public float? DiasBP { get; set; }
    public float? SysBP { get; set; }
    public string Comment { get; set; }
}
