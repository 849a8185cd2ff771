/*
 * Request body holding file names to check for duplicates; validation rejects it when the list is
 * missing.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.Gallery;

public record CheckDuplicateFileNameRequestDto : IValidatableObject
{
    public string[] FileNames { get; set; }

    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        // A null array makes the expression null, not true, so a null list and an empty list both
        // fail.
        if (FileNames?.Any() != true)
            yield return new ValidationResult("لیست نمی تواند خالی باشد");
    }
}
