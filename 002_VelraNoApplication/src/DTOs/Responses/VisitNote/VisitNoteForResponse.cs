namespace VelraNo.Application.DTOs.Responses.VisitNote;

public class VisitNoteForResponse
{
    public int Id { get; set; }
    public string Text { get; set; }
}
