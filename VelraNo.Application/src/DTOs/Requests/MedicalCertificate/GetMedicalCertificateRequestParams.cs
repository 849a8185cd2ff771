/*
 * The nullable ids are optional filters; PageNumber and PageSize are plain ints that default to 0
 * when omitted.
 */
namespace VelraNo.Application.DTOs.Requests.MedicalCertificate;

public class GetMedicalCertificateRequestParams
{
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public int? PatientId { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
