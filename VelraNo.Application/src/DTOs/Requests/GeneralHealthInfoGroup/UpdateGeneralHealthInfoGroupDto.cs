/*
 * Update request for a health-history group that adds Id to the create fields.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.GeneralHealthInfoGroup;

public record UpdateGeneralHealthInfoGroupDto : CreateGeneralHealthInfoGroupDto, IValidatableObject
{
    public int Id { get; set; }

    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        // Stops a group from being its own parent; a null ParentId never equals Id, so a group
        // with no parent passes.
        if (ParentId == Id)
            yield return new ValidationResult("کد سرگروه نمی تواند با کد گروه برابر باشد");
    }
}
