/*
 * Two delete requests: one names a single service detail within a center, the other a list of ids.
 */
using VelraNo.Services.Dto.Requests;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace VelraNo.Application.DTOs.Requests.DoctorCenterService;

public class DeleteDoctorCenterServiceDto : BaseCenterDto
{
    public int ServiceDetailId { get; set; }
}

public class DeleteDoctorCenterServiceRequestDto : IValidatableObject
{
    public int[] Ids { get; set; }

    /// <summary>
    /// A null or empty Ids array yields one error; duplicate or non-positive ids are not checked
    /// here.
    /// </summary>
    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        if (Ids?.Any() != true)
        {
            yield return new ValidationResult("لیست نمی تواند خالی باشد");
        }
    }
}
