/*
 * Optional office, clinic and patient filters, with page number and size, for listing consents.
 */
namespace VelraNo.Application.DTOs.Requests.MedicalConsent;

public class GetGetMedicalConsentParams
{
    public int? OfficeId { get; set; }
    public int? ClinicId { get; set; }
    public int? PatientId { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
