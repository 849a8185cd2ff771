/*
 * Request for settling a doctor's fee with one or more payments against a list of done services.
 * PaidAmount and Amount are computed from the two lists. Validate checks that both lists are
 * present and that every payment is positive.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace VelraNo.Application.DTOs.Requests.DoctorFee;

public class CreateDoctorFeeDto : IValidatableObject
{
    public int DoctorId { get; set; }
    [MaxLength(700)]
    public string? Description { get; set; }
    public ICollection<DoctorFeePaymentDto> Payments { get; set; }
    /// <summary>
    /// Computed on each read. Example: payments of 300 and 200 give 500. Reading it throws if
    /// Payments is null.
    /// </summary>
    public long PaidAmount => Payments.Sum(x => x.Amount);
    /// <summary>
    /// Total that the done services are settled for, computed separately from the payments; reading
    /// it throws if DoneServices is null.
    /// </summary>
    public long Amount => DoneServices.Sum(x => x.PaidAmount);
    public DoctorFeeDoneServiceDto[] DoneServices { get; set; }

    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        // A missing payment list stops validation at once, so the later checks never see a null
        // list.
        if (Payments?.Any() != true)
        {
            yield return new ValidationResult("لیست پرداختی ها نمی تواند خالی باشد");
            yield break;
        }
        // Zero or negative payments yield one error, but validation continues to the done services
        // check.
        if (Payments.Any(x => x.Amount <= 0))
        {
            yield return new ValidationResult("مبلغ پرداختی معتبر نمی باشد");
        }

        if (DoneServices?.Any() != true)
        {
            yield return new ValidationResult("لیست خدمات تسویه شده نمی تواند خالی باشد");
            yield break;
        }
    }
}

public class DoctorFeeDoneServiceDto
{
    public int DoneServiceId { get; set; }
    public long PaidAmount { get; set; }
}

public class DoctorFeePaymentDto
{
    public int PaymentTypeId { get; set; }
    public int BankId { get; set; }
    public long Amount { get; set; }
    public DateTime? PayDate { get; set; }
}
