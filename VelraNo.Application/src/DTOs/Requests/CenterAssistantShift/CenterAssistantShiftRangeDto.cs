/*
 * One day's range within an assistant shift, holding the date, start and end times, a shift type
 * from 1 to 4 and the assigned assistants.
 */
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.CenterAssistantShift
{
    public class CenterAssistantShiftRangeDto
    {
        private List<CenterAssistantShiftRangePeronDto> _persons;

        public DateTime Date { get; set; }
        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }
        [Required(ErrorMessage = "وارد کردن نوع شیفت الزامی می باشد")]
        [Range(1, 4)]
        public ShiftType ShiftType { get; set; }
        public List<CenterAssistantShiftRangePeronDto> Persons
        {
            // Each read builds a new list without duplicate AssistantId values, keeping the first
            // of each. A null list stays null, and edits to the returned list do not reach the
            // stored one.
            get => _persons?.DistinctBy(x => x.AssistantId).ToList();
            set => _persons = value;
        }
    }


    public class CenterAssistantShiftRangePeronDto
    {
        public int AssistantId { get; set; }
    }
}
