/*
 * Carries a single doctor fee: the doctor, clinic and office it belongs to, the paid, surplusage
 * and deduction amounts, a description and the creator. ClinicId, OfficeId and CreatorId may be
 * null.
 */
namespace VelraNo.Application.DTOs.Responses.DoctorFee;

/// <summary>
/// The DoctorFee's own columns, matched by name.
/// </summary>
public class GetDoctorFeeByIdResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public int DoctorId { get; set; }
    public long PaidAmount { get; set; }
    public long SurplusageAmount { get; set; }
    public long DeductionAmount { get; set; }
    public string Description { get; set; }
    public int? CreatorId { get; set; }
}
