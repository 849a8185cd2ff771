/*
 * Changes a certificate's disease and dates by Id; patient and center are not carried.
 */
namespace VelraNo.Application.DTOs.Requests.MedicalCertificate;

public class UpdateMedicalCertificateRequestDto
{
    public int Id { get; set; }
    public string Disease { get; set; }
    public DateTime From { get; set; }
    public DateTime UpTo { get; set; }
}
