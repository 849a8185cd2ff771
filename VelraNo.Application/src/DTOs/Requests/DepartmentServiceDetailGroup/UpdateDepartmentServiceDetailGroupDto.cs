/*
 * Carries a department id and its service detail group ids, which must be non-empty and free of
 * repeats.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.DepartmentServiceDetailGroup;
public class UpdateDepartmentServiceDetailGroupDto : IValidatableObject
{
    public int DepartmentId { get; set; }
    public int[] ServiceDetailGroupIds { get; set; }

    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        if (ServiceDetailGroupIds?.Any() != true)
        {
            yield return new ValidationResult("لیست گروه ها نمی تواند خالی باشد");
            // Stopping here keeps the repeat check from running on a null array.
            yield break;
        }

        // For 3, 5, 3: three items but two distinct values, so it fails.
        if (ServiceDetailGroupIds.Length != ServiceDetailGroupIds.Distinct().Count())
        {
            yield return new ValidationResult("وجود مقادیر تکراری در لیست مجاز نمی باشد");
        }
    }
}
