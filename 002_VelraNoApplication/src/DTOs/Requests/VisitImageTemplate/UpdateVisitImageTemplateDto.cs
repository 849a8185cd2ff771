namespace VelraNo.Application.DTOs.Requests.VisitImageTemplate;

public class UpdateVisitImageTemplateDto
{
    public byte[]? Image { get; set; }
    public int Id { get; set; }
}
