/*
 * Request to copy one day's doctor shifts onto one or more destination days.
 */
namespace VelraNo.Application.DTOs.Requests.CenterDoctorShift
{
    public class CopyDailyCenterDoctorShiftRequestDto
    {
        public DateOnly SourceDate { get; set; }
        public DateOnly[] DestinationDate { get; set; }
    }
}
