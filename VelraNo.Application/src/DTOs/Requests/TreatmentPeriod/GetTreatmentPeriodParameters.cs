/*
 * Query filter that holds only the patient whose treatment periods are wanted.
 */
namespace VelraNo.Application.DTOs.Requests.TreatmentPeriod;

public class GetTreatmentPeriodParameters
{
    public int PatientId { get; set; }
}
