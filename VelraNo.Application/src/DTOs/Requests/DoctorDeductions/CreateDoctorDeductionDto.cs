/*
 * Request to attach a deduction to a doctor, as either a percentage or a fixed amount, with a
 * start and end date.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.DoctorDeductions;

public class CreateDoctorDeductionDto : IValidatableObject
{
    public int DeductionId { get; set; }

    [Range(0, int.MaxValue)]
    public float DeductionPercent { get; set; }

    [Range(0, long.MaxValue)]
    public long DeductionAmount { get; set; }

    public bool IsFixed { get; set; }

    public DateTime StartDate { get; set; }

    public DateTime EndDate { get; set; }

    /// <summary>
    /// Exactly one of percent and amount must be positive, and the Range attributes already reject
    /// negatives. Example: percent 10 with amount 0 passes; 10 with 5000 yields the first error; 0
    /// with 0 yields the second. IsFixed and the dates are not checked here.
    /// </summary>
    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        if (DeductionPercent > 0 && DeductionAmount > 0)
        {
            yield return new ValidationResult("وارد کردن درصد و مبلغ ثابت به طور همزمان مجاز نمی باشد");
        }
        if (DeductionPercent == 0 && DeductionAmount == 0)
        {
            yield return new ValidationResult("وارد کردن درصد یا مبلغ ثابت الزامی می باشد");
        }
    }
}
