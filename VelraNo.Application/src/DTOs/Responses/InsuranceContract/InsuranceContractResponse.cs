/*
 * The single-contract form: unlike the list DTO, InsuranceId and InsuranceFundId are not nullable
 * here, and an optional discount percent and an optional discount amount can both be set.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Responses.InsuranceContract;

public class InsuranceContractResponse
{
    public int Id { get; set; }
    public int InsuranceId { get; set; }
    public int InsuranceFundId { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public TimeSpan? FromTime { get; set; }
    public TimeSpan? ToTime { get; set; }
    public int MainCenterTariffId { get; set; }
    public int? WithoutInsuranceCenterTariffId { get; set; }
    public int? DiffCenterTariffId { get; set; }
    public string? Comment { get; set; }
    public InsuranceContractType ContractType { get; set; }
    public int? DiscountPercent { get; set; }
    public long? DiscountAmount { get; set; }
    public string? Title { get; set; }
    public int DiscountPercentForInsurance { get; set; }
    public int? PatientGroupId { get; set; }
    /// <summary>
    /// Nullable; when set, each entry carries one service's terms and amounts.
    /// </summary>
    public ICollection<InsuranceContractServiceResponse>? Services { get; set; }
}
