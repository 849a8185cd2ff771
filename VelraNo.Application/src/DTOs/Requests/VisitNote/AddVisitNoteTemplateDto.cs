/*
 * A new visit note template with two texts, a code and a note type. DoctorId is optional.
 */
namespace VelraNo.Application.DTOs.Requests.VisitNote;

public class AddVisitNoteTemplateDto
{
    public string Text { get; set; }
    public string Text2 { get; set; }
    public string Code { get; set; }
    public VisitNoteType Type { get; set; }
    public int? DoctorId { get; set; }
}
