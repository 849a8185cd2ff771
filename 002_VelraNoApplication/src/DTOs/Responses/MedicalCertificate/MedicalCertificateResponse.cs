namespace VelraNo.Application.DTOs.Responses.MedicalCertificate;

public class MedicalCertificateResponse
{
}
