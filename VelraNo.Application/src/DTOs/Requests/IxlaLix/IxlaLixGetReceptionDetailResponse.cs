/*
 * Detail of one reception: laboratory text results, vital signs, prescribed drugs and prescribed
 * labs, each as its own nested type.
 */
namespace VelraNo.Application.DTOs.Requests.IxlaLix;

public class IxlaLixGetReceptionDetailResponse
{
    /// <summary>
    /// The three lists start empty, so a reception with no entries serializes as empty arrays
    /// rather than null.
    /// </summary>
    public List<TextLaboratoryDto> TextLaboratories { get; set; } = [];
    /// <summary>
    /// Has no initializer, so it stays null until a vital sign is set.
    /// </summary>
    public VitalSignDto VitalSign { get; set; }
    public List<PrescribeDrugDto> PrescribeDrugs { get; set; } = [];
    public List<PrescribeLabDto> PrescribeLabs { get; set; } = [];

    public class PrescribeDrugDto
    {
        public string Name { get; set; }
    }

    public class PrescribeLabDto
    {
        public string Name { get; set; }
    }

    public class TextLaboratoryDto
    {
        public string Title { get; set; }
        /// <summary>
        /// Keyed by name, so each name appears once per laboratory entry, each with one text value.
        /// </summary>
        public Dictionary<string, string> Values { get; set; }
    }

    public class VitalSignDto
    {
        /// <summary>
        /// Every reading is nullable, so a measurement not taken stays null. VitalSignDate is the
        /// only required value.
        /// </summary>
        public float? Height { get; set; }
        public float? Weight { get; set; }
        public float? BMI { get; set; }
        public float? SysBP { get; set; }
        public float? DiasBP { get; set; }
        public int? Pulse { get; set; }
        public float? BodyTemperature { get; set; }
        public int? BloodGlucose { get; set; }
        public DateTime VitalSignDate { get; set; }
    }
}
