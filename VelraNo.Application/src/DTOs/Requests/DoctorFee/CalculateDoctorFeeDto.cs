/*
 * Input for a doctor fee calculation: the doctor and the base amount.
 */
namespace VelraNo.Application.DTOs.Requests.DoctorFee;

public class CalculateDoctorFeeDto
{
    public int DoctorId { get; set; }
    public long Amount { get; set; }
}
