/*
 * Carries a calculated doctor fee: its deduction and surplusage lines and the payable amount.
 */
using VelraNo.Application.DTOs.Responses.AssistantSalary;

namespace VelraNo.Application.DTOs.Responses.DoctorFee;

public class CalculateDoctorFeeResponse
{
    public IEnumerable<CalculateDoctorFeeDeduction> Deductions { get; set; }
    public IEnumerable<CalculateDoctorFeeSurplusage> Surplusages { get; set; }
    public long PayableAmount { get; set; }
}
