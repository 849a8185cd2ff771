/*
 * Paged search of one doctor's visit note templates by text, with an optional note type.
 */
namespace VelraNo.Application.DTOs.Requests.VisitNote;

public class VisitNoteTemplateForRequestDto
{
    public string Text { get; set; }
    public VisitNoteType? Type { get; set; }
    public int DoctorId { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
