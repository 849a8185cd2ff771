/*
 * One service under a supplementary contract: its price, the insurer's percent, payment ceiling
 * and fixed amount, each optional, and a discount percent.
 */
namespace VelraNo.Application.DTOs.Requests.SupplementaryInsuranceContract;

public class SupplementaryInsuranceContractServiceDto
{
    public int ServiceDetailId { get; set; }
    public int? SupplementInsurancePercent { get; set; }
    public long? SupplementInsurancePaymentCeiling { get; set; }
    public long? SupplementInsuranceFixedAmount { get; set; }
    public long Price { get; set; }
    public int DiscountPercentForSupplementInsurance { get; set; }
}
