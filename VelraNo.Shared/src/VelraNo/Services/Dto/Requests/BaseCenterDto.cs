/*
 * Request base class that identifies a center as either a clinic or an office, never both.
 * Validate enforces this through IValidatableObject, which DataAnnotations validation calls.
 * ConditionalValidate, settable only by subclasses, relaxes the check so that leaving out both ids
 * is also accepted. SetCenter copies both ids from another DTO, letting derived requests take on a
 * center that a caller has already resolved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Services.Dto.Requests;

public class BaseCenterDto : IValidatableObject
{
    public BaseCenterDto()
    {
    }

    public BaseCenterDto(int? clinicId, int? officeId)
    {
        ClinicId = clinicId;
        OfficeId = officeId;
    }

    public int? ClinicId { get; set; }

    public int? OfficeId { get; set; }

    public string Name { get; set; }

    public int? DepartmentId { get; set; }
    
    public bool? IsDelete { get; set; }

    protected bool ConditionalValidate { get; set; }

    public string CenterId { get; set; }

    public bool HasValue
    {
        get { return ClinicId.HasValue || OfficeId.HasValue; }
    }

    /// <summary>
    /// True for offices; a DTO with only ClinicId set counts as a clinic.
    /// </summary>
    public bool IsOffice
    {
        get { return OfficeId.HasValue; }
    }

    public bool? IsActive { get; set; }
    public bool? HasTimeValidation { get; set; }

    /// <summary>
    /// Errors are yielded lazily. In strict mode, having neither id yields the "id required"
    /// message and having both yields the "not both" message. For example, ClinicId=3 with
    /// OfficeId=7 fails, while ClinicId=3 alone passes.
    /// </summary>
    public virtual IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        if (ConditionalValidate)
        {
            if (OfficeId.HasValue)
            {
                if (ClinicId.HasValue)
                {
                    yield return new ValidationResult("ارسال همزمان کد کلینیک و مطب مجاز نمی باشد");
                }
            }

            yield break;
        }

        if (!OfficeId.HasValue)
        {
            if (!ClinicId.HasValue)
            {
                yield return new ValidationResult("ارسال کد کلینیک یا مطب الزامی می باشد");
            }
        }

        if (OfficeId.HasValue)
        {
            if (ClinicId.HasValue)
            {
                yield return new ValidationResult("ارسال همزمان کد کلینیک و مطب مجاز نمی باشد");
            }
        }
    }

    /// <summary>
    /// This function is part of the base DTO to ensure all child DTOs share the same logic for setting the center.
    /// </summary>
    public void SetCenter(BaseCenterDto centerDto)
    {
        // Rejects a source that has neither id; a source with both ids set is accepted and copied
        // as is.
        if (!centerDto.OfficeId.HasValue && !centerDto.ClinicId.HasValue)
            throw new ArgumentNullException(nameof(centerDto));

        OfficeId = centerDto.OfficeId;
        ClinicId = centerDto.ClinicId;
    }

    public string Title { get; set; }
    public string Address { get; set; }
    public string Phone { get; set; }
}
