/*
 * Optional doctor, patient, reception and OTP values, plus flags for creating a SamadCode and a
 * citizen session.
 */
namespace VelraNo.Application.DTOs.Requests.SalamatUi;

public class SalamatPrimitiveInstructionDto
{
    public int? DoctorId { get; set; }
    public int? PatientId { get; set; }
    public int? OtpCode { get; set; }
    public bool CreateSamadCode { get; set; }
    public int? ReceptionId { get; set; }
    public bool? CreateIHIOCitizenSession { get; set; }
}
