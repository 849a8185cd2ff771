/*
 * Holds a material's price and its patient, insurance and supplement insurance shares as long
 * values, with a decimal UnitPrice.
 */
namespace VelraNo.Application.DTOs.Responses.MaterialInsuranceAmount;

public class CalculateMaterialInsuranceAmountResponse
{
	public long PatientShareAmount { get; set; }
	public long InsuranceShareAmount { get; set; }
	public long SupplementInsuranceShareAmount { get; set; }
	public long Price { get; set; }

	    public decimal UnitPrice { get; set; }
}
