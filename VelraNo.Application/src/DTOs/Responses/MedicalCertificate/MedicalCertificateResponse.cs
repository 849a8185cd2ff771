namespace VelraNo.Application.DTOs.Responses.MedicalCertificate;

/// <summary>
/// The MedicalCertificate's own columns, matched by name, and its patient's name.
/// </summary>
public class MedicalCertificateResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public int PatientId { get; set; }
    public string Disease { get; set; }
    public DateTime From { get; set; }
    public DateTime UpTo { get; set; }
    public int DiffDay { get; set; }
    public string PatientFullName { get; set; }
}
