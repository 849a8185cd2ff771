/*
 * TemplateId is optional, while PatientId is a required non-nullable int.
 */
namespace VelraNo.Application.DTOs.Requests.MedicalConsentTemplate;

public class GetMedicalConsentTemplateParams
{
    public int? TemplateId { get; set; }
    public int PatientId { get; set; }
}
