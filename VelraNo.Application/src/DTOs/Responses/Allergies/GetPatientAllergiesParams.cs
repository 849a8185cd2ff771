/*
 * Paged query for one patient's allergies, with optional office and clinic ids.
 */
namespace VelraNo.Application.DTOs.Responses.Allergies;

public class GetPatientAllergiesParams
{
    public int PatientId { get; set; }
    public int? OfficeId { get; set; }
    public int? ClinicId { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
