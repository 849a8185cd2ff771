/*
 * A StartDate to EndDate span for one doctor at one center, given by both center id and center
 * type.
 */
namespace VelraNo.Application.DTOs.Requests.OnlineReserveTime;

public class GetRangeTimesDto
{
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public int CenterId { get; set; }
    public CenterType CenterType { get; set; }
    public int DoctorId { get; set; }
}
