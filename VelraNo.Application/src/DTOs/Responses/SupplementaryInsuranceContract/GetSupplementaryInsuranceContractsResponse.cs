/*
 * List row for supplementary insurance contracts that adds insurer, tariff and calculation type
 * names and an optional time validation flag to the contract fields.
 */
using Newtonsoft.Json;
using VelraNo.Application.Extensions;
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Responses.SupplementaryInsuranceContract;

public class GetSupplementaryInsuranceContractsResponse
{
    public int Id { get; set; }

    public string Title { get; set; } = null!;
    public int SupplementaryInsuranceId { get; set; }

    public DateTime StartDate { get; set; }

    public DateTime EndDate { get; set; }

    public int MainCenterTariffId { get; set; }

    [MaxLength(500, ErrorMessage = "توضیحات ثبت شده نباید بیشتر از پانصد حرف باشد")]
    public string? Comment { get; set; }

    public SupplementaryInsuranceContractType CalculationType { get; set; }
    /// <summary>
    /// Newtonsoft skips this property when serialising and deserialising, so clients get only
    /// CalculationOrderTypeName; after deserialisation it holds the enum default, and the name
    /// reflects that.
    /// </summary>
    [JsonIgnore]
    public SupplementInsuranceCalculationOrderType CalculationOrderType { get; set; }
    public bool UnlimitedPayment { get; set; }
    public string? SupplementaryInsuranceName { get; set; }
    public string? MainCenterTariffName { get; set; }
    /// <summary>
    /// Plain settable text, unlike CalculationOrderTypeName, which is computed on each read.
    /// </summary>
    public string CalculationTypeName { get; set; }
    public string CalculationOrderTypeName => CalculationOrderType.GetDisplayName();
    public int DiscountPercentForInsurance { get; set; }
    public int? PatientGroupId { get; set; }
    public bool IsActive { get; set; }
    public bool? HasTimeValidation { get; set; }
}
