/*
 * Carries one patient's text laboratory results for one laboratory group: who they belong to,
 * which group they fill, when they were taken, and up to thirty parameter values held as strings.
 */
namespace VelraNo.Application.DTOs.Requests.TextLaboratory;

public class TextLaboratoryGroupValueDto
{
    public int PatientId { get; set; }
    public int DoctorId { get; set; }
    /// <summary>
    /// ClinicId and OfficeId are both nullable, so a request may name either place, both or
    /// neither. Nothing in this class makes them exclusive.
    /// </summary>
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public int Id { get; set; }
    public int LaboratoryGroupId { get; set; }
    /// <summary>
    /// LaboratoryDate is not nullable, so a request that omits it gets DateTime's default value
    /// rather than null.
    /// </summary>
    public DateTime LaboratoryDate { get; set; }
    public int? ReceptionId { get; set; }
    /// <summary>
    /// The thirty ParameterNValue slots are positional strings with no type or unit. A numeric
    /// reading arrives as text, and any slot may be null or empty.
    /// </summary>
    public string Parameter1Value { get; set; }
    public string Parameter2Value { get; set; }
    public string Parameter3Value { get; set; }
    public string Parameter4Value { get; set; }
    public string Parameter5Value { get; set; }
    public string Parameter6Value { get; set; }
    public string Parameter7Value { get; set; }
    public string Parameter8Value { get; set; }
    public string Parameter9Value { get; set; }
    public string Parameter10Value { get; set; }
    public string Parameter11Value { get; set; }
    public string Parameter12Value { get; set; }
    public string Parameter13Value { get; set; }
    public string Parameter14Value { get; set; }
    public string Parameter15Value { get; set; }
    public string Parameter16Value { get; set; }
    public string Parameter17Value { get; set; }
    public string Parameter18Value { get; set; }
    public string Parameter19Value { get; set; }
    public string Parameter20Value { get; set; }
    public string Parameter21Value { get; set; }
    public string Parameter22Value { get; set; }
    public string Parameter23Value { get; set; }
    public string Parameter24Value { get; set; }
    public string Parameter25Value { get; set; }
    public string Parameter26Value { get; set; }
    public string Parameter27Value { get; set; }
    public string Parameter28Value { get; set; }
    public string Parameter29Value { get; set; }
    public string Parameter30Value { get; set; }
}
