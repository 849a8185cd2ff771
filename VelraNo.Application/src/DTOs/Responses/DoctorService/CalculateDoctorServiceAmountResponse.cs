/*
 * Carries the price split of a doctor's service: main and tariff-difference prices, unit costs,
 * the insurance, supplementary insurance and patient shares, each kind of discount, the coupon
 * amount and percent, and a rounding offset. DiffAmount and CustomServiceCost may be null; every
 * other amount defaults to 0.
 */
namespace VelraNo.Application.DTOs.Responses.DoctorService;

public class CalculateDoctorServiceAmountResponse
{
    public long InsuranceShareAmount { get; set; }
    public long PatientShareAmount { get; set; }
    public long? DiffAmount { get; set; }
    public long MainPrice { get; set; }
    public long DiffTariffPrice { get; set; }
    public long Discount { get; set; }
    public long ServiceDiscount { get; set; }
    public long? CustomServiceCost { get; set; }
    public long CenterDiscount { get; set; }
    public long SupplemetntInsuranceShareAmount { get; set; }
    public long InsuranceContractDiscount { get; set; }
    public long UnitServiceCost { get; set; }
    public long UnitDiffTariffPrice { get; set; }
    public long SupplementInsuranceContractDiscount { get; set; }
    public long RoundingOffset { get; set; }
    public long CouponDiscount { get; set; }
    public decimal CouponDiscountPercent { get; set; }
    public long DiscountAmountForInsurance { get; set; }
    public long DiscountAmountForSupplementInsurance { get; set; }
}
