/*
 * Start and end dates that name a doctor shift to copy from.
 */
namespace VelraNo.Application.DTOs.Requests.CenterDoctorShift
{
    public class CurrentShiftRequestDto
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
