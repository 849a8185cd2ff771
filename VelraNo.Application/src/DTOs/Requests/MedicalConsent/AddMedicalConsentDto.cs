/*
 * Input for a patient's consent that names a template by id and carries its own Name and Text;
 * center ids are optional.
 */
namespace VelraNo.Application.DTOs.Requests.MedicalConsent;

public class AddMedicalConsentDto
{
    public int PatientId { get; set; }
    public int MedicalConsentTemplateId { get; set; }
    public string Name { get; set; }
    public string Text { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
}
