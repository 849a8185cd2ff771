/*
 * Query parameters for a service detail's reserve times; ShowMonthCount defaults to one month when
 * omitted.
 */
namespace VelraNo.Application.DTOs.Requests.ReserveTime;

public class GetCenterServiceReserveTimesParams
{
    public int ServiceDetailId { get; set; }
    public int? DepartmentId { get; set; }
    public DateTime InputDate { get; set; }
    public int ShowMonthCount { get; set; } = 1;
}
