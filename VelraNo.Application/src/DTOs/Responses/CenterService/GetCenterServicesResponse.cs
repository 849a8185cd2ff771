/*
 * Carries one center service: the service detail's title and national code, its cost, its
 * insurance and patient percents, the insurance fixed amount and ceiling, and the payment method.
 * It also holds optional fund and contract links, a price difference, a changeable-price flag and
 * a soft-delete flag.
 */
namespace VelraNo.Application.DTOs.Responses.CenterService;

/// <summary>
/// A service of the center with its tariff and, when the center set them, its price limits.
/// </summary>
public class GetCenterServicesResponse
{
    public int Id { get; set; }
    public int ServiceDetailId { get; set; }
    public string ServiceDetailTitle { get; set; }
    public string ServiceDetailNationalCode { get; set; }
    public int? InsuranceFundsId { get; set; }
    public long ServiceCost { get; set; }
    /// <summary>
    /// The percents are floats, while the money fields are long.
    /// </summary>
    public float InsurancePercent { get; set; }
    public float PatientPercent { get; set; }
    public long InsuranceFixedAmount { get; set; }
    public long InsurancePaymentCeiling { get; set; }
    public ComputingDoctorServiceAmountType PaymentMethod { get; set; }
    public int? InsuranceContractId { get; set; }
    public long? DiffPrice { get; set; }
    public bool ChangeablePrice { get; set; }
    public string Comment { get; set; }
    public bool IsDelete { get; set; }
    /// <summary>
    /// Each of these three limits is nullable; null means no such limit is given.
    /// </summary>
    public long? DeductibleAmount { get; set; }
    public long? IncreasableAmount { get; set; }
    public long? MaxDiscountAmount { get; set; }
}
