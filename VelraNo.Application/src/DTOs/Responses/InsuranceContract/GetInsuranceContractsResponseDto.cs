/*
 * Lists a contract's full settings: validity dates and an optional daily time window, the main,
 * without-insurance and difference tariffs, type, discount percent for insurance, order, active
 * flag and optional service lines and display names.
 */
using System.ComponentModel.DataAnnotations;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Responses.InsuranceContract;

public class GetInsuranceContractsResponseDto
{
    public int Id { get; set; }
    public int? InsuranceId { get; set; }
    public int? InsuranceFundId { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public TimeSpan? FromTime { get; set; }
    public TimeSpan? ToTime { get; set; }
    public int MainCenterTariffId { get; set; }
    public int? WithoutInsuranceCenterTariffId { get; set; }
    public int? DiffCenterTariffId { get; set; }
    /// <summary>
    /// When validated, MaxLength rejects more than 500 characters, and a null Comment passes.
    /// </summary>
    [MaxLength(500)]
    public string? Comment { get; set; }
    public DateTime CreateDate { get; set; }
    public InsuranceContractType ContractType { get; set; }
    public int DiscountPercentForInsurance { get; set; }
    public string? Title { get; set; }
    /// <summary>
    /// Nullable, so a listing can leave out the service lines.
    /// </summary>
    public IEnumerable<InsuranceContractServiceResponse>? Services { get; set; }
    public string? InsuranceName { get; set; }
    public string? InsuranceFundName { get; set; }
    public string? ContractTypeName { get; set; }
    public int Order { get; set; }
    public int? PatientGroupId { get; set; }
    public bool IsActive { get; set; }
    public bool? HasTimeValidation { get; set; }
}
