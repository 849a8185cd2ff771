namespace VelraNo.Application.DTOs.Responses.MedicalConsent;

public class GetMedicalConsentResponse
{
}
