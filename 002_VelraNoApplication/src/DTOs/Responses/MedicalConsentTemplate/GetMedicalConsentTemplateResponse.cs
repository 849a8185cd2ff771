namespace VelraNo.Application.DTOs.Responses.MedicalConsentTemplate;

public class GetMedicalConsentTemplateResponse
{
}
