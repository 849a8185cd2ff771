/*
 * Removes the listed secretaries from one shift range, given by RangeId.
 */
namespace VelraNo.Application.DTOs.Requests.CenterDoctorShift
{
    public class DeleteSecretaryRangePersonShiftDto
    {
        public int RangeId { get; set; }
        public List<int> SecretaryIds { get; set; }
    }
}
