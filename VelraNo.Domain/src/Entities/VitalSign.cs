/*
 * One dated set of a patient's vital measurements recorded under a doctor. Every measurement is
 * nullable, so any subset can be stored, and blood pressure can be kept as one value or as
 * separate systolic and diastolic values.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities;
public class VitalSign : BaseEntity
{
    public int PatientId { get; set; }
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
    public float? BMI { get; set; }
    public float? DiasBP { get; set; }
    public float? SysBP { get; set; }
    /// <summary>
    /// Non-nullable, so every record carries a date.
    /// </summary>
    public DateTime VitalSignDate { get; set; }

    [MaxLength(500)]
    public string? Comment { get; set; }

    [MaxLength(200)]
    public virtual Patient? Patient { get; set; }

    public int DoctorId { get; set; }
    public Doctor Doctor { get; set; }
}
