/*
 * Picks a template by Id and replaces its name and text.
 */
namespace VelraNo.Application.DTOs.Requests.MedicalConsentTemplate;

public class UpdateMedicalConsentTemplateDto
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Text { get; set; }
}
