/*
 * A new visit image template for a doctor. Image may be null.
 */
namespace VelraNo.Application.DTOs.Requests.VisitImageTemplate;

public class AddVisitImageTemplateDto
{
    public string? Image { get; set; }
    public int DoctorId { get; set; }
}
