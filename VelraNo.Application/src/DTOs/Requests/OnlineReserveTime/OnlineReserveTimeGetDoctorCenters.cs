/*
 * A center listed for a doctor, with id, title and type, an optional city and address, and a
 * FirstFreeTime that may be null.
 */
namespace VelraNo.Application.DTOs.Requests.OnlineReserveTime;

public class OnlineReserveTimeGetDoctorCenters
{
    public int Id { get; set; }
    public string Title { get; set; }
    public CenterType CenterType { get; set; }
    public string? City { get; set; }
    public string? Address { get; set; }
    public FirstFreeTime? FirstFreeTime { get; set; }
}
