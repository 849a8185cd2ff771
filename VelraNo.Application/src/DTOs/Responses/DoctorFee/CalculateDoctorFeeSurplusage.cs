namespace VelraNo.Application.DTOs.Responses.DoctorFee;

/// <summary>
/// One surplusage of a calculated fee: the fixed part plus the rounded percentage of the amount.
/// </summary>
public class CalculateDoctorFeeSurplusage
{
    public int SurplusageId { get; set; }
    public long Amount { get; set; }
    public string Description { get; set; }
}
