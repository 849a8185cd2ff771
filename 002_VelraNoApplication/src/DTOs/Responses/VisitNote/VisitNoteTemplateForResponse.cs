namespace VelraNo.Application.DTOs.Responses.VisitNote;

public class VisitNoteTemplateForResponse
{
    public int Id { get; set; }
    public string Text { get; set; }
    public int? DoctorId { get; set; }
}
