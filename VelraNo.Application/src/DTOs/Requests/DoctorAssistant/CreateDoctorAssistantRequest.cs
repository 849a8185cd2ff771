/*
 * Carries a doctor id with a list of assistant ids that must be non-empty and contain no repeats.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.DoctorAssistant;
public class CreateDoctorAssistantRequest : IValidatableObject
{
    public int DoctorId { get; set; }
    public int[] AssistantIds { get; set; }

    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        if (AssistantIds?.Any() != true)
        {
            yield return new ValidationResult("لیست دستیاران  نمی تواند خالی باشد");
            // Stopping here keeps the repeat check off a null array, so an empty list gives one
            // error.
            yield break;
        }

        if (AssistantIds.Length != AssistantIds.Distinct().Count())
        {
            yield return new ValidationResult("وجود عناصر تکراری در لیست مجاز نمی باشد");
        }
    }
}
