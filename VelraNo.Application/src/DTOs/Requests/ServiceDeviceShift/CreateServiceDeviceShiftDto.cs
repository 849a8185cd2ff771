/*
 * Describes a device shift period from StartDate to EndDate with its dated time ranges. Validate
 * compares only the Date parts, so the times of day on StartDate and EndDate are ignored. Each
 * check runs on its own and can add an error.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.ServiceDeviceShift;

public class CreateServiceDeviceShiftDto : IValidatableObject
{
    [MaxLength(200)]
    public string Name { get; set; }
    public List<ServiceDeviceShiftRangeDto> Ranges { get; set; } = new();
    public int DepartmentId { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }

    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        if (EndDate.Date < StartDate.Date)
        {
            yield return new ValidationResult("تاریخ پایان نمی تواند. کوچکتر از تاریخ شروع باشد");
        }
        // A null or empty Ranges list fails here; the later checks use ?. with == true, so they
        // add nothing for a null list.
        if (Ranges?.Any() != true)
        {
            yield return new ValidationResult("لیست  بازه ها نمی تواند خالی باشد");
        }
        // A range dated exactly on StartDate or EndDate is accepted: for a period of the 1st to
        // the 10th, a range on the 10th passes and one on the 11th fails.
        if (Ranges?.Any(x => x.Date.Date < StartDate.Date || x.Date.Date > EndDate.Date) == true)
        {
            yield return new ValidationResult("تاریخ شروع و پایان هر شیفت باید بین تاریخ شروع و پایان دوره باشد");
        }
        // Equal times also fail, so a range must end strictly after it starts.
        if (Ranges?.Any(x => x.StartTime >= x.EndTime) == true)
        {
            yield return new ValidationResult("ساعت شروع  شیفت نمی تواند  بعد از ساعت پایان  شیفت باشد");
        }
    }
}
