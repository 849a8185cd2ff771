/*
 * Removes the listed doctors from one shift range, given by RangeId.
 */
namespace VelraNo.Application.DTOs.Requests.CenterDoctorShift
{
    public class DeleteRangePersonShiftDto
    {
        public int RangeId { get; set; }
        public List<int> DoctorIds { get; set; }
    }
}
