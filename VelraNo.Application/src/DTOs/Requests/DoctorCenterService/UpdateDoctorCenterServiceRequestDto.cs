/*
 * Carries the doctor's share settings for one center service: a percent or a fixed amount chosen
 * by PaymentMethod, holiday variants and a calculation basis percent. Validate ties the two share
 * fields to the chosen method.
 */
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.DoctorCenterService;
public class UpdateDoctorCenterServiceRequestDto : IValidatableObject
{
    public int Id { get; set; }

    [Range(0, 100)]
    public int? DoctorFinancialPercent { get; set; }
    [Range(0, long.MaxValue)]
    public long? DoctorFinancialAmount { get; set; }
    /// <summary>
    /// Range 1..2 rejects the enum default 0, so a missing method fails; Required never fails on a
    /// non-nullable enum.
    /// </summary>
    [Required, Range(1, 2)]
    public CenterServicePaymentMethodForProvider PaymentMethod { get; set; }
    [Range(0, 100)]
    public int? HolidayDoctorFinancialPercent { get; set; }
    public long? HolidayDoctorFinancialAmount { get; set; }
    [Range(0, 100)]
    public decimal? CalculationBasisPercent { get; set; }

    /// <summary>
    /// The four checks are independent, so Percentage with no percent and an amount of 500 yields
    /// two errors. The holiday fields and CalculationBasisPercent are not checked here.
    /// </summary>
    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        if (PaymentMethod == CenterServicePaymentMethodForProvider.Percentage)
        {
            if (DoctorFinancialPercent == null)
                yield return new ValidationResult("درصد سهم پزشک مشخص نشده است");
        }

        if (PaymentMethod == CenterServicePaymentMethodForProvider.Amount)
        {
            if (DoctorFinancialAmount == null)
                yield return new ValidationResult("مبلغ سهم پزشک مشخص نشده است");
        }

        if (PaymentMethod == CenterServicePaymentMethodForProvider.Percentage)
        {
            if (DoctorFinancialAmount != null)
                yield return new ValidationResult("ارسال مبلغ ثابت در نوع درصدی مجاز نمی باشد");
        }

        if (PaymentMethod == CenterServicePaymentMethodForProvider.Amount)
        {
            if (DoctorFinancialPercent != null)
                yield return new ValidationResult("ارسال درصد در نوع مبلغ ثابت مجاز نمی باشد");
        }
    }
}
