/*
 * Holds the calculated split of one service's cost between insurance and patient, with discounts,
 * difference amounts, payable and rounding offset.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace VelraNo.Application.DTOs.Responses.InsuranceContract;

public class CalculateInsuranceContractServiceResponse
{
    public int ServiceDetailId { get; set; }
    public long ServiceCost { get; set; }
    public long? DiffPrice { get; set; }
    public string ServiceName { get; set; }
    public long? DiffAmount { get; set; }
    public long InsuranceShare { get; set; }
    public long PatientShare { get; set; }
    public long DiscountAmount { get; set; }
    public long DiscountAmountForInsurance { get; set; }
    public long Payable { get; set; }
    public long RoundingOffset { get; set; }

	/// <summary>
	/// All four K costs carry Newtonsoft's JsonIgnore, so Newtonsoft output leaves them out while
	/// in-process code can still read them; System.Text.Json does not read this attribute.
	/// </summary>
	[JsonIgnore]
	public long TechnicalKCost { get; set; }
    [JsonIgnore]
    public long ProfessionalKCost { get; set; }
    [JsonIgnore]
    public long AnesthesiologistKCost { get; set; }
    [JsonIgnore]
    public long DentalKCost { get; set; }
}
