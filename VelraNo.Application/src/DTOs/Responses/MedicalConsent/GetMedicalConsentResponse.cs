namespace VelraNo.Application.DTOs.Responses.MedicalConsent;

/// <summary>
/// The MedicalConsent's own columns, matched by name, and the full name of its patient.
/// </summary>
public class GetMedicalConsentResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public int PatientId { get; set; }
    public string Name { get; set; }
    public string Text { get; set; }
    public int MedicalConsentTemplateId { get; set; }
    public string PatientFullName { get; set; }
}
