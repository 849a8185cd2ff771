/*
 * Asks for one patient's balance, with optional office and clinic ids.
 */
namespace VelraNo.Application.DTOs.Requests.Patient;

public class GetPatientBalanceDto
{
    public int? OfficeId { get; set; }
    public int? ClinicId { get; set; }
    public int PatientId { get; set; }
}
