namespace VelraNo.Application.DTOs.Requests.VisitImageTemplate;

public class AddVisitImageTemplateDto
{
    public byte[]? Image { get; set; }
}
