namespace VelraNo.Application.DTOs.Responses.VisitImageTemplate;

public class VisitImageTemplateForResponse
{
}
