/*
 * A consent template's name and text, with optional clinic or office ids.
 */
namespace VelraNo.Application.DTOs.Requests.MedicalConsentTemplate;

public class AddMedicalConsentTemplateDto
{
    public string Name { get; set; }
    public string Text { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
}
