/*
 * Request body for replacing the ranges of an existing assistant shift. Validate requires at least
 * one range and a start time before each end time. Unlike the add request, it does not check range
 * dates against a period.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.CenterAssistantShift;

public class UpdateCenterAssistantShiftDto : IValidatableObject
{
    public int Id { get; set; }
    public int DepartmentId { get; set; }  
    public IEnumerable<CenterAssistantShiftRangeDto> Ranges { get; set; }


    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        if (Ranges?.Any() != true)
            yield return new ValidationResult("لیست  بازه ها نمی تواند خالی باشد");

        if (Ranges?.Any(x => x.StartTime >= x.EndTime) == true)
        {
            yield return new ValidationResult("ساعت شروع  شیفت نمی تواند  بعد از ساعت پایان  شیفت باشد");
        }
    }
}
