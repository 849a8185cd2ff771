/*
 * Carries a named list of ordered service details and rejects any list that repeats a service
 * detail.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.CustomLabWorkLists;
public class CreateCustomLabWorkListRequestDto : IValidatableObject
{
    [MaxLength(500, ErrorMessage = "عنوان نمی تواند بیشتر از 500 کاراکتر باشد")]
    public string Name { get; set; }

    public CustomWorkListServiceDetailDto[] ServiceDetails { get; set; }

    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        // A null or empty list passes with no error.
        if (ServiceDetails?.Any() == true)
        {
            // Only ServiceDetailId is compared, so ids 4, 7, 4 give 3 items against 2 distinct and
            // fail, while repeated Order values pass.
            if (ServiceDetails.Length != ServiceDetails.Select(s => s.ServiceDetailId).Distinct().Count())
            {
                yield return new ValidationResult("وجود مقادیر تکراری در لیست مجاز نمی باشد");
            }
        }
    }
}
