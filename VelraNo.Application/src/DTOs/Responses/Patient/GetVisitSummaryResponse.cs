/*
 * Gathers what one visit of a patient recorded: the doctor and reception, drug and laboratory
 * titles, visit notes, one vital-sign record and text laboratory results grouped by title.
 */
using VelraNo.Domain.Entities.DoctorReasonForReference;

namespace VelraNo.Application.DTOs.Responses.Patient;

public class GetVisitSummaryResponse
{
    public int? DoctorId { get; set; }
    public string? Comment { get; set; }
    public string DoctorFullName { get; set; }
    public int ReceptionId { get; set; }
    public int? ReceptionCustomId { get; set; }
    public DateTime VisitDate { get; set; }
    /// <summary>
    /// Drugs and laboratories arrive as plain strings, not structured items.
    /// </summary>
    public IEnumerable<string> Drugs { get; set; }
    public IEnumerable<string> Laboratories { get; set; }
    public IEnumerable<VisitNoteDto> VisitNotes { get; set; }
    public VitalSignDto VitalSign { get; set; }
    public List<TextLaboratoryDto> TextLaboratories { get; set; }

    /// <summary>
    /// Values starts as an empty list, so a title with no results serializes as an empty array
    /// rather than null.
    /// </summary>
    public class TextLaboratoryDto
    {
        public string Title { get; set; }
        public List<TextLaboratoryListDto> Values { get; set; } = [];
    }

    public class TextLaboratoryListDto
    {
        public string? Label { get; set; }
        public string Value { get; set; }
    }

    public class VisitNoteDto
    {
        public string Text { get; set; }
        /// <summary>
        /// VisitNoteType comes from the DoctorReasonForReference domain namespace imported above.
        /// </summary>
        public VisitNoteType Type { get; set; }
    }

    /// <summary>
    /// Every measurement is nullable, so an unrecorded value stays null instead of zero; the two
    /// dates are not nullable.
    /// </summary>
    public class VitalSignDto
    {
        public float? Height { get; set; }
        public float? Weight { get; set; }
        public float? BMI { get; set; }
        public float? BloodPressure { get; set; }
        public float? SysBP { get; set; }
        public float? DiasBP { get; set; }
        public int? Pulse { get; set; }
        public float? BodyTemperature { get; set; }
        public int? BreathingRate { get; set; }
        public int? BloodGlucose { get; set; }
        public int? Triglyceride { get; set; }
        public float? AroundTheHead { get; set; }
        public int? Waist { get; set; }
        public DateTime VitalSignDate { get; set; }
        public DateTime CreateDate { get; set; }
    }
}
