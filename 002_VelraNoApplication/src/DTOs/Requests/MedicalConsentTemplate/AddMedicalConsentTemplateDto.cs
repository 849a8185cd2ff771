namespace VelraNo.Application.DTOs.Requests.MedicalConsentTemplate;

public class AddMedicalConsentTemplateDto
{
}
