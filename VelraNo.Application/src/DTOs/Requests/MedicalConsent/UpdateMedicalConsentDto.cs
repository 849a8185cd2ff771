/*
 * Picks a consent by Id and carries its patient, template, name and text, but no center ids.
 */
namespace VelraNo.Application.DTOs.Requests.MedicalConsent;

public class UpdateMedicalConsentDto
{
    public int PatientId { get; set; }
    public int MedicalConsentTemplateId { get; set; }
    public int Id { get; set; }
    public string Name { get; set; }
    public string Text { get; set; }
}
