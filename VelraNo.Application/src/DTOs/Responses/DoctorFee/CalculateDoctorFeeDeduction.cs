namespace VelraNo.Application.DTOs.Responses.DoctorFee;

/// <summary>
/// One deduction of a calculated fee: the fixed part plus the rounded percentage of the amount.
/// </summary>
public class CalculateDoctorFeeDeduction
{
    public int DeductionId { get; set; }
    public long Amount { get; set; }
    public string Description { get; set; }
}
