/*
 * Replaces the image of the visit image template with this Id.
 */
namespace VelraNo.Application.DTOs.Requests.VisitImageTemplate;

public class UpdateVisitImageTemplateDto
{
    public string? Image { get; set; }
    public int Id { get; set; }
}
