namespace VelraNo.Application.DTOs.Requests.MedicalConsentTemplate;

public class UpdateMedicalConsentTemplateDto
{
    public int Id { get; set; }
}
