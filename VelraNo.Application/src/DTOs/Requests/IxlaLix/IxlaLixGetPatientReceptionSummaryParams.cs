/*
 * Pages one patient's receptions. The results can be narrowed to an office or a clinic and to a
 * nullable DateTime range.
 */
namespace VelraNo.Application.DTOs.Requests.IxlaLix;

public class IxlaLixGetPatientReceptionSummaryParams
{
    public int PatientId { get; set; }
    public int? OfficeId { get; set; }
    public int? ClinicId { get; set; }
    public DateTime? From { get; set; }
    public DateTime? UpTo { get; set; }
    public int? PageNumber { get; set; }
    public int? PageSize { get; set; }
}
