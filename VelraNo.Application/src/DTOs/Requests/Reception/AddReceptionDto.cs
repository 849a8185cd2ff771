/*
 * Extends the pricing input with the creator, submit flags and payments. Every Calc member carries
 * Newtonsoft's JsonIgnore, so Json.NET neither reads it from a request body nor writes it out, and
 * it holds only what is set in process.
 */
namespace VelraNo.Application.DTOs.Requests.Reception;

/// <summary>
/// A reception to submit; the Calc members are worked out by the service while it submits.
/// </summary>
public class AddReceptionDto : CalculateReceptionAmountDto
{
    public int CreatorId { get; set; }
    public bool IsFastReception { get; set; }
    public bool FixBalance { get; set; }
    public bool HaveStep { get; set; }
    /// <summary>
    /// Payments taken at submit time.
    /// </summary>
    public List<ReceptionPaymentDto> Payments { get; set; }
    [Newtonsoft.Json.JsonIgnore] public long CalcDrAsDiscount { get; set; }
    [Newtonsoft.Json.JsonIgnore] public long CalcCenterDiscount { get; set; }
    [Newtonsoft.Json.JsonIgnore] public long CalcServiceDiscount { get; set; }
    [Newtonsoft.Json.JsonIgnore] public long CalcInsuranceContractDiscount { get; set; }
    [Newtonsoft.Json.JsonIgnore] public long CalcSupplementInsuranceContractDiscount { get; set; }
    [Newtonsoft.Json.JsonIgnore] public long CalcRentalDevicePrice { get; set; }
    [Newtonsoft.Json.JsonIgnore] public long CalcRentalDeviceDiscount { get; set; }
    [Newtonsoft.Json.JsonIgnore] public long CalcServicesRoundingOffset { get; set; }
    [Newtonsoft.Json.JsonIgnore] public long CalcPaid { get; set; }
    [Newtonsoft.Json.JsonIgnore] public long CalcCouponDiscount { get; set; }
    [Newtonsoft.Json.JsonIgnore] public long CalcDiscounts { get; set; }
    /// <summary>
    /// CalcScore is decimal, unlike the long Calc amounts, so it can hold a fractional score such
    /// as 12.5.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore] public decimal CalcScore { get; set; }
}
