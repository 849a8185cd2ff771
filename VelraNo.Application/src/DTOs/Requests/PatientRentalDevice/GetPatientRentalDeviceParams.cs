/*
 * Filters for rented device records: optional center ids, a From to UpTo range, reception and
 * patient ids, the recipient's mobile and national code, visited and deleted flags and the
 * patient's first and last name, with page number and page size.
 */
namespace VelraNo.Application.DTOs.Requests.PatientRentalDevice;

public class GetPatientRentalDeviceParams
{
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public DateTime? From { get; set; }
    public DateTime? UpTo { get; set; }
    public int? ReceptionId { get; set; }
    public int? PatientId { get; set; }
    public string RecipientMobile { get; set; }
    public string RecipientNationalCode { get; set; }
    public bool? IsVisited { get; set; }
    public bool? IsDelete { get; set; }
    public string PatientFirstName { get; set; }
    public string PatientLastName { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
