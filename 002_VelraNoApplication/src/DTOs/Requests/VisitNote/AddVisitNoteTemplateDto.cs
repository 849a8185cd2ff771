namespace VelraNo.Application.DTOs.Requests.VisitNote;

public class AddVisitNoteTemplateDto
{
}
