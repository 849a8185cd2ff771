namespace VelraNo.Application.DTOs.Requests.VisitNote;

public class UpdateVisitNoteTemplateDto
{
    public int Id { get; set; }
    public string Text { get; set; }
}
