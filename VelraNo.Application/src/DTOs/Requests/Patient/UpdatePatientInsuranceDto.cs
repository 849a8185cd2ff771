/*
 * Sets one patient's insurance to the given InsuranceId.
 */
namespace VelraNo.Application.DTOs.Requests.Patient;

public class UpdatePatientInsuranceDto
{
    public int PatientId { get; set; }
    public int InsuranceId { get; set; }
}
