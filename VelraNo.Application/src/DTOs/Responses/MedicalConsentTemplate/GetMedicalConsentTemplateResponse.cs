namespace VelraNo.Application.DTOs.Responses.MedicalConsentTemplate;

/// <summary>
/// The MedicalConsentTemplate's own columns, matched by name.
/// </summary>
public class GetMedicalConsentTemplateResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public string Name { get; set; }
    public string Text { get; set; }
}
