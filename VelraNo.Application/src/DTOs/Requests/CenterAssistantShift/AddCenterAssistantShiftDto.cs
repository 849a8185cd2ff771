/*
 * Request body for creating an assistant shift period for one department. It holds a start and end
 * date and a list of ranges, each with its own day, time span and assistants. Validate checks the
 * period and its ranges together and can return several messages at once.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.CenterAssistantShift
{
    public class AddCenterAssistantShiftDto : IValidatableObject
    {
        public int DepartmentId { get; set; } 
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public IEnumerable<CenterAssistantShiftRangeDto> Ranges { get; set; }

        /// <summary>
        /// Every check runs, so one request can yield up to four messages. Dates are compared by
        /// day only, so the times inside StartDate and EndDate are ignored.
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (EndDate.Date < StartDate.Date)
            {
                yield return new ValidationResult("تاریخ پایان نمی تواند. کوچکتر از تاریخ شروع باشد");
            }
            // A null Ranges gives only this message, because the later checks use ?. and compare
            // against true.
            if (Ranges?.Any() != true)
            {
                yield return new ValidationResult("لیست  بازه ها نمی تواند خالی باشد");
            }
            // For a period from the 1st to the 10th, a range dated the 11th fails, and so does one
            // dated the day before the 1st.
            if (Ranges?.Any(x => x.Date.Date < StartDate.Date || x.Date.Date > EndDate.Date) == true)
            {
                yield return new ValidationResult("تاریخ شروع و پایان هر شیفت باید بین تاریخ شروع و پایان دوره باشد");
            }
            // Equal times also fail, and a span across midnight such as 22:00 to 06:00 fails
            // because its start is after its end.
            if (Ranges?.Any(x => x.StartTime >= x.EndTime) == true)
            {
                yield return new ValidationResult("ساعت شروع  شیفت نمی تواند  بعد از ساعت پایان  شیفت باشد");
            }
        }

    }
}
