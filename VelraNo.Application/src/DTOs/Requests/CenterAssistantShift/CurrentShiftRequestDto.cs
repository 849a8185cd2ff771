/*
 * Start and end dates that identify an assistant shift to copy from.
 */
namespace VelraNo.Application.DTOs.Requests.CenterAssistantShift
{
    public class CurrentShiftRequestDto
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
