/*
 * One patient and an array of doctor ids for a visit summary.
 */
namespace VelraNo.Application.DTOs.Requests.Patient;

public class GetVisitSummaryDto
{
    public int PatientId { get; set; }
    public int[] DoctorIds { get; set; }
}
