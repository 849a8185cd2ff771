/*
 * Asks for a treatment SMS to a patient. The period, clinic and office are optional.
 */
namespace VelraNo.Application.DTOs.Requests.TreatmentPeriod;

public class SendSmsTreatmentPeriodParameters
{
    public int PatientId { get; set; }
    public int? TreatmentPeriodId { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
}
