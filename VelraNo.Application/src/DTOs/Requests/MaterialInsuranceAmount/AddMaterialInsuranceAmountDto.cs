/*
 * Sets how one insurance covers one material. It gives a percent, a payment ceiling, a fixed
 * amount and a payment method, and can add an optional supplement insurance with its own set.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.MaterialInsuranceAmount;

public class AddMaterialInsuranceAmountDto
{
    public int MaterialId { get; set; }
    public int InsuranceId { get; set; }
    /// <summary>
    /// The percent is a float, while the ceiling and fixed amount are whole long values.
    /// </summary>
    public float InsurancePercent { get; set; }
    public long InsurancePaymentCeiling { get; set; }
    public long InsuranceFixedAmount { get; set; }
    public ComputingDoctorServiceAmountType PaymentMethod { get; set; }
    /// <summary>
    /// The supplement id and its payment method are nullable, but its percent, ceiling and fixed
    /// amount are not, so these are 0 when no supplement is sent.
    /// </summary>
    public int? SupplementInsuranceId { get; set; }
    public float SupplementInsurancePercent { get; set; }
    public long SupplementInsurancePaymentCeiling { get; set; }
    public long SupplementInsuranceFixedAmount { get; set; }
    public ComputingDoctorServiceAmountType? SupplementInsurancePaymentMethod { get; set; }
    public string? Comment { get; set; }
}
