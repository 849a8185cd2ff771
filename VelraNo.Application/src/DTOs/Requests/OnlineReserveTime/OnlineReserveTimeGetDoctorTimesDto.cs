/*
 * Asks for one doctor's times on RequestDate at a center given by both id and type.
 */
namespace VelraNo.Application.DTOs.Requests.OnlineReserveTime;

public class OnlineReserveTimeGetDoctorTimesDto
{
    public int CenterId { get; set; }
    public CenterType CenterType { get; set; }
    public int DoctorId { get; set; }
    public DateTime RequestDate { get; set; }
}
