namespace VelraNo.Application.DTOs.Responses.VisitNote;

public class VisitNoteTemplateForResponse
{
}
