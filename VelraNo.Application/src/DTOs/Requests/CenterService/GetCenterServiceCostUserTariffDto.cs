/*
 * Input for pricing a count of one center service detail: an extra discount, an optional
 * supplement insurance contract and its amount limit, an optional custom cost, a coupon code and
 * the patient.
 */
using VelraNo.Domain.Entities.CenterService;

namespace VelraNo.Application.DTOs.Requests.CenterService;

public class GetCenterServiceCostUserTariffDto
{
    public CenterServiceDetail CenterServiceDetail { get; set; }
    public int Count { get; set; }
    public long Discount { get; set; }
    public int? SupplementInsuranceContractId { get; set; }
    public long? LimitOfSupplementInsuranceAmount { get; set; }
    public long? CustomServiceCost { get; set; }
    public string CouponCode { get; set; }
    public int? PatientId { get; set; }
    /// <summary>
    /// When true, the supplement insurance contract's own discount is left out of the price.
    /// </summary>
    public bool IgnoreSupplementInsuranceContractDiscount { get; set; }
}
