/*
 * Validates a request that assigns a list of center services to a doctor, each with a payment
 * method and the doctor's share. The outer Validate first passes on the results of BaseCenterDto's
 * own validation. It then requires a non-empty CenterServices list and rejects any item whose
 * share fields contradict its payment method. Each DoctorCenterServiceDto separately checks in its
 * own Validate that the share its method needs is present. So a percentage item must carry
 * DoctorFinancialPercent and must not carry the general or shift amounts, and the reverse holds
 * for an amount item.
 */
using VelraNo.Application.Exceptions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace VelraNo.Application.DTOs.Requests.DoctorCenterService;

public class AddDoctorCenterServiceDto : BaseCenterDto, IValidatableObject
{
    public int DoctorId { get; set; }
    public DoctorCenterServiceDto[] CenterServices { get; set; }

    public override IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        var res = base.Validate(validationContext);

        foreach (var item in res)
        {
            yield return item;
        }
        // Validate is an iterator, so this exception is raised only when a caller enumerates past
        // the base results. A null or empty list ends enumeration with BadRequestException rather
        // than a ValidationResult.
        if (CenterServices?.Any() != true)
        {
            throw new BadRequestException("لیست خدمات نمی تواند خالی باشد");
        }
        if (CenterServices?.Any() != true)
        {
            yield return new ValidationResult("لیست خدمات نمی تواند خالی باشد");
        }
        else
        {
            // Each rule yields at most one error, however many items break it. Example: an item
            // with Percentage, DoctorFinancialPercent 30 and MorningDoctorFinancialAmount 5000
            // fails here; only the general, morning, evening and night amounts are checked.
            if (CenterServices.Any(x => (x.PaymentMethod == CenterServicePaymentMethodForProvider.Percentage) && (x.DoctorFinancialAmount != null || x.MorningDoctorFinancialAmount != null || x.EveningDoctorFinancialAmount != null || x.NightDoctorFinancialAmount != null)))
            {
                yield return new ValidationResult("ارسال مبلغ در نوع پرداخت درصدی مجاز نمی باشد");
            }
            // Mirror rule for fixed amounts: an Amount item may not carry the general, morning,
            // evening or night percent.
            if (CenterServices.Any(x => (x.PaymentMethod == CenterServicePaymentMethodForProvider.Amount) && (x.DoctorFinancialPercent != null || x.MorningDoctorFinancialPercent != null || x.EveningDoctorFinancialPercent != null || x.NightDoctorFinancialPercent != null)))
            {
                yield return new ValidationResult("ارسال درصد در نوع پرداخت مبلغ ثابت مجاز نمی باشد");
            }

        }

    }
}

/// <summary>
/// One service in the list: its own Validate checks the share its payment method needs, while the
/// parent checks the shares it must not have.
/// </summary>
public class DoctorCenterServiceDto : IValidatableObject
{
    public int ServiceDetailId { get; set; }
    public string ShaffKharidCode { get; set; }

    /// <summary>
    /// Percent shares, including every shift percent, are limited to 0 to 100. Of the amount
    /// fields, only DoctorFinancialAmount has a range, which rejects negative values.
    /// </summary>
    [Range(0, 100)]
    public decimal? DoctorFinancialPercent { get; set; }

    [Range(0, long.MaxValue)]
    public long? DoctorFinancialAmount { get; set; }

    /// <summary>
    /// Only enum values whose numeric value is 1 or 2 pass the range check.
    /// </summary>
    [Required]
    [Range(1, 2)]
    public CenterServicePaymentMethodForProvider PaymentMethod { get; set; }
    [Range(0, 100)]
    public int? HolidayDoctorFinancialPercent { get; set; }
    public long? HolidayDoctorFinancialAmount { get; set; }
    [Range(0, 100)]
    public int? MorningDoctorFinancialPercent { get; set; }
    public long? MorningDoctorFinancialAmount { get; set; }
    [Range(0, 100)]
    public int? EveningDoctorFinancialPercent { get; set; }
    public long? EveningDoctorFinancialAmount { get; set; }
    [Range(0, 100)]
    public int? NightDoctorFinancialPercent { get; set; }
    public long? NightDoctorFinancialAmount { get; set; }

    [Range(0, 100)]
    public decimal? CalculationBasisPercent { get; set; }

    /// <summary>
    /// Example: PaymentMethod Amount with DoctorFinancialAmount null yields the missing-amount
    /// error. A Percentage item with a null DoctorFinancialPercent yields the missing-percent
    /// error.
    /// </summary>
    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        if (PaymentMethod == CenterServicePaymentMethodForProvider.Percentage)
        {
            if (DoctorFinancialPercent == null)
            {
                yield return new ValidationResult("درصد سهم پزشک مشخص نشده است");
            }
        }
        if (PaymentMethod == CenterServicePaymentMethodForProvider.Amount)
        {
            if (DoctorFinancialAmount == null)
            {
                yield return new ValidationResult("مبلغ سهم پزشک مشخص نشده است");
            }
        }
    }
}
