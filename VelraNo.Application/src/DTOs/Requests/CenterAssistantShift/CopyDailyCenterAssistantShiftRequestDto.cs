/*
 * Request to copy one day's assistant shifts onto one or more destination days.
 */
namespace VelraNo.Application.DTOs.Requests.CenterAssistantShift
{
    public class CopyDailyCenterAssistantShiftRequestDto
    {
        public DateOnly SourceDate { get; set; }
        public DateOnly[] DestinationDate { get; set; }
    }
}
