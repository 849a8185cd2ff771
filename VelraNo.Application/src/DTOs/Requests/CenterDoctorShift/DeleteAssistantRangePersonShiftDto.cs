/*
 * Removes the listed assistants from one shift range, given by RangeId.
 */
namespace VelraNo.Application.DTOs.Requests.CenterDoctorShift
{
    public class DeleteAssistantRangePersonShiftDto
    {
        public int RangeId { get; set; }
        public List<int> AssistantIds { get; set; }
    }
}
