/*
 * A payment out to a patient: a total and a list of payments that reuse the doctor fee payment
 * shape, with optional office or clinic.
 */
using VelraNo.Application.DTOs.Requests.DoctorFee;

namespace VelraNo.Application.DTOs.Requests.Patient;

public class PayToPatientDto
{
    public int? OfficeId { get; set; }
    public int? ClinicId { get; set; }
    public int PatientId { get; set; }
    public long TotalPaidAmount { get; set; }
    public ICollection<DoctorFeePaymentDto> Payments { get; set; }
}
