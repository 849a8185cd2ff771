/*
 * Inputs for pricing one doctor service line: a base or custom cost, a UseK switch with optional
 * professional and technical K values, the count, a supplementary insurance contract and its
 * limit, a coupon and patient, and three discount amounts.
 */
namespace VelraNo.Application.DTOs.Requests.DoctorService;

public class CalculateDoctorServiceAmountDto
{
    public bool UseK { get; set; }
    public long ServiceCost { get; set; }
    public int? ProfessionalK { get; set; }
    public int? TechnicalK { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public int CenterServiceDetailId { get; set; }
    public int Count { get; set; }
    public int? SupplementInsuranceContractId { get; set; }
    public long? LimitOfSupplementInsuranceAmount { get; set; }
    public long? CustomServiceCost { get; set; }
    public string CouponCode { get; set; }
    public int? PatientId { get; set; }
    public bool IgnoreSupplementInsuranceContractDiscount { get; set; }
    public long Discount { get; set; }
    public long ServiceDiscount { get; set; }
    public long CenterDiscount { get; set; }
}
