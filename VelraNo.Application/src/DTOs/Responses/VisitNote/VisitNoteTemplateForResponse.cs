/*
 * Carries one visit-note template to the caller as a flat object, with properties that copy the
 * entity's columns by name.
 */
namespace VelraNo.Application.DTOs.Responses.VisitNote;

/// <summary>
/// The VisitNoteTemplate's own columns, matched by name.
/// </summary>
public class VisitNoteTemplateForResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public string Text { get; set; }
    public string Text2 { get; set; }
    public string Code { get; set; }
    public VisitNoteType Type { get; set; }
    /// <summary>
    /// Nullable, so a template may carry no doctor id at all.
    /// </summary>
    public int? DoctorId { get; set; }
}
