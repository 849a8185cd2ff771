namespace VelraNo.Application.DTOs.Responses.VisitNote;

/// <summary>
/// The VisitNote's own columns, matched by name.
/// </summary>
public class VisitNoteForResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public string Text { get; set; }
    public VisitNoteType Type { get; set; }
    public int ReceptionId { get; set; }
}
