/*
 * Request setting an assistant's share of a doctor's services, with one entry per service detail.
 * Each share is given either as a percentage or as a fixed amount.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace VelraNo.Application.DTOs.Requests.DoctorSalary;

public class UpdateDoctorShareOfAssistantDto : IValidatableObject
{
    public int DoctorId { get; set; }
    public int AssistantId { get; set; }
    public UpdateDoctorShareOfAssistantServiceDto[] Services { get; set; }

    /// <summary>
    /// Services must be non-null, because a null array makes the first check throw during
    /// enumeration. Each rule yields at most one error. Example: ServiceDetailIds 5, 5, 7 give 2
    /// distinct out of 3 and fail the duplicate check.
    /// </summary>
    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {

        if (Services.DistinctBy(x => x.ServiceDetailId).Count() != Services.Length)
        {
            yield return new ValidationResult("وجود عناصر تکراری در لیست مجاز نمی باشد");
        }
        // Exactly one of FixedAmount and Percentage per service; Percentage has no range check
        // here.
        if (Services.Any(x => (x.FixedAmount != null && x.Percentage != null)))
        {
            yield return new ValidationResult("وارد کردن درصد و مبلغ ثابت بصورت همزمان مجاز نمی باشد");
        }
        if (Services.Any(x => (x.FixedAmount == null && x.Percentage == null)))
        {
            yield return new ValidationResult("وارد کردن درصد و یا مبلغ ثابت الزامی می باشد");
        }

    }
}

public class UpdateDoctorShareOfAssistantServiceDto
{
    public int ServiceDetailId { get; set; }
    public int? Percentage { get; set; }
    public long? FixedAmount { get; set; }
}
