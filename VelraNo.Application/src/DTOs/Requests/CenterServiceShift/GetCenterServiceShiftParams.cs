/*
 * Filters the service shifts of one department between a start and an end date.
 */
namespace VelraNo.Application.DTOs.Requests.CenterServiceShift;

public class GetCenterServiceShiftParams
{
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public int DepartmentId { get; set; }
}
