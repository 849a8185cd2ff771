namespace VelraNo.Application.DTOs.Requests.MedicalCertificate;

public class UpdateMedicalCertificateRequestDto
{
    public int Id { get; set; }
}
