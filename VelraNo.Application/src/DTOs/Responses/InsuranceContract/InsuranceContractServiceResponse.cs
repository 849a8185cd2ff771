/*
 * Holds one service's terms under a contract: percents, ceiling, fixed amount, difference price,
 * feedback amount, score and K prices. It also holds the service's names and codes, optional teeth
 * and a set of calculated amounts.
 */
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using VelraNo.Application.DTOs.Requests.CenterService;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Responses.InsuranceContract;

public class InsuranceContractServiceResponse
{
    public int Id { get; set; }
    public int ServiceDetailId { get; set; }
    public int InsuranceFundsId { get; set; }
    public long? ServiceCost { get; set; }
    /// <summary>
    /// Percents are float, while the money amounts are long and Score is decimal.
    /// </summary>
    public float InsurancePercent { get; set; }
    public float PatientPercent { get; set; }
    public long InsurancePaymentCeiling { get; set; }
    public long InsuranceFixedAmount { get; set; }
    public long? DiffPrice { get; set; }
    public bool IsDelete { get; set; }
    public long FeedBackAmount { get; set; }
    public bool IsDiscountable { get; set; }
    public decimal Score { get; set; }
    public long? Price { get; set; }
    public long TechnicalKPrice { get; set; }
    public long ProfessionalKPrice { get; set; }
    public long AnesthesiologistKPrice { get; set; }
    public long DentalKPrice { get; set; }

    public string ServiceName { get; set; }
    public string? ServiceDetailNationalCode { get; set; }
    public int? ServiceDetailCustomId { get; set; }
    public string? ServiceDetailCustomName { get; set; }

	/// <summary>
	/// These six amounts share names with CalculateInsuranceContractServiceResponse, where
	/// DiffAmount is long? while here it is long, so a null must become a value when copying.
	/// </summary>
	public long RoundingOffset { get; set; }
    public long Payable { get; set; }
    public long InsuranceShare { get; set; }
    public long PatientShare { get; set; }
    public long DiffAmount { get; set; }
    public long DiscountAmount { get; set; }
    public List<CenterServiceDetailTeethDto>? Teeth { get; set; }
}
