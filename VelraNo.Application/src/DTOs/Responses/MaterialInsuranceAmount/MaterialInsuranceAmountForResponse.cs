/*
 * Holds how an insurance, and optionally a supplement insurance, covers a material: the percent,
 * payment ceiling, fixed amount and payment method of each, plus names, warehouse stock and a
 * custom id.
 */
using VelraNo.Shared.AppEnums;
using Newtonsoft.Json;

namespace VelraNo.Application.DTOs.Responses.MaterialInsuranceAmount;

public class MaterialInsuranceAmountForResponse
{
	public int Id { get; set; }
	public int MaterialId { get; set; }
	public int InsuranceId { get; set; }
	public decimal Price { get; set; }
	public float InsurancePercent { get; set; }
	public long InsurancePaymentCeiling { get; set; }
	public long InsuranceFixedAmount { get; set; }
	public ComputingDoctorServiceAmountType PaymentMethod { get; set; }
	public int? SupplementInsuranceId { get; set; }
	public float SupplementInsurancePercent { get; set; }
	public long SupplementInsurancePaymentCeiling { get; set; }
	public long SupplementInsuranceFixedAmount { get; set; }
	/// <summary>
	/// Nullable along with SupplementInsuranceId, while the main PaymentMethod always has a value.
	/// </summary>
	public ComputingDoctorServiceAmountType? SupplementInsurancePaymentMethod { get; set; }
	public string MaterialName { get; set; }
	public string MaterialGroupName { get; set; }
	public string InsuranceName { get; set; }
	public string SupplementInsuranceName { get; set; }

	public decimal WareHouseInventoryCount { get; set; }

	public int CustomId { get; set; }
	/// <summary>
	/// Newtonsoft's JsonIgnore keeps UsagesCount out of Newtonsoft output.
	/// </summary>
	[JsonIgnore]
	public int UsagesCount { get; set; }
}
