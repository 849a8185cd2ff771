/*
 * The breakdown of one priced service. It holds the main price, the patient's share, the insurance
 * share and the supplement insurance share. It also holds the tariff difference in total and per
 * unit, the contract, insurance and coupon discounts, and a rounding offset.
 */
namespace VelraNo.Application.DTOs.Requests.CenterService;

public class GetCenterServicePriceWithTariffDto
{
    public long MainPrice { get; set; }
    public long? DiffAmount { get; set; }
    public long PatientShare { get; set; }
    public long InsuranceShare { get; set; }
    public long DiffTariffPrice { get; set; }
    public long SupplemetntInsuranceShareAmount { get; set; }
    public long ContractDiscountAmount { get; set; }
    public long UnitServiceCost { get; set; }
    /// <summary>
    /// True when the price came from a custom service cost rather than the tariff.
    /// </summary>
    public bool IsCustomServiceCost { get; set; }
    public long UnitDiffTariffPrice { get; set; }
    public long SupplementContractDiscountAmount { get; set; }
    public long RoundingOffset { get; set; }
    public long DiscountAmountForInsurance { get; set; }
    public long DiscountAmountForSupplementInsurance { get; set; }
    public long CouponDiscount { get; set; }
    public decimal CouponDiscountPercent { get; set; }
}
