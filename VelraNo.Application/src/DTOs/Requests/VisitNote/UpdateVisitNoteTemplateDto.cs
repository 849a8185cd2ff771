/*
 * Replaces the texts, code and type of the visit note template with this Id.
 */
namespace VelraNo.Application.DTOs.Requests.VisitNote;

public class UpdateVisitNoteTemplateDto
{
    public int Id { get; set; }
    public string Text { get; set; }
    public string Text2 { get; set; }
    public string Code { get; set; }
    public VisitNoteType Type { get; set; }
}
