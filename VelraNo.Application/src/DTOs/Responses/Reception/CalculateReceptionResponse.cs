/*
 * Carries the result of pricing a reception: what the patient pays, the patient's share for rental
 * devices with per-device details, the service and material price breakdowns, and an optional
 * answer date.
 */
using Newtonsoft.Json;
using VelraNo.Application.DTOs.Responses.DoctorService;
using VelraNo.Shared;

namespace VelraNo.Application.DTOs.Responses.Reception;

public class CalculateReceptionResponse
{
    public long PatientPayable { get; set; }
    public long PatientRentalDeviceShareAmount { get; set; }

    public List<Requests.Reception.CalculateReceptionRentalDevicePriceResponse> RentalDeviceDetails { get; set; }

    public ServiceInfo ServicePrice { get; set; }
    public MaterialInfo MaterialPrice { get; set; }

    public DateTime? AnswerDate { get; set; }

    /// <summary>
    /// Newtonsoft.Json leaves the department type out of the serialized output, so only server-side
    /// code sees it.
    /// </summary>
    [JsonIgnore]
    public AppEnums.DepartmentType DepartmentType { get; set; }
}

/// <summary>
/// This is a positional record, so values bind by argument order; swapping two of the long
/// arguments at a call site still compiles.
/// </summary>
public record ServiceInfo(long Cost,
    long Discount,
    long CenterDiscount,
    long ServiceDiscount,
    long DiffAmount,
    long PatientShareAmount,
    long InsuranceShareAmount,
    long InsuranceContractDiscount,
    long SupplementInsuranceShareAmount,
    long SupplementInsuranceContractDiscount,
    long DiscountAmountForInsurance,
    long DiscountAmountForSupplementInsurance,
    long CouponDiscount,
    List<CalculateDoctorServiceAmountResponse> Details
);
