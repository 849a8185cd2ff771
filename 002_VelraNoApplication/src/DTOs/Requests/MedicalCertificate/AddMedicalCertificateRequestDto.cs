namespace VelraNo.Application.DTOs.Requests.MedicalCertificate;

public class AddMedicalCertificateRequestDto
{
}
