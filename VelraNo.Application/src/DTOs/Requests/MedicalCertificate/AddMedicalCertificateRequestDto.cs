/*
 * Input for a certificate for one patient covering From to UpTo; ClinicId and OfficeId are both
 * nullable.
 */
namespace VelraNo.Application.DTOs.Requests.MedicalCertificate;

public class AddMedicalCertificateRequestDto
{
    public int PatientId { get; set; }
    public string Disease { get; set; }
    public DateTime From { get; set; }
    public DateTime UpTo { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
}
