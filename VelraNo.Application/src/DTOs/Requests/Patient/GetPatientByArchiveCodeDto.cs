/*
 * Finds a patient by archive code, with optional clinic or office.
 */
namespace VelraNo.Application.DTOs.Requests.Patient;

public class GetPatientByArchiveCodeDto
{
    public int? ClinicId { get; set; }
    public string ArchiveCode { get; set; }
    public int? OfficeId { get; set; }
}
