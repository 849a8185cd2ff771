/*
 * One set of parameters shared by reserve-time queries: department, service detail, several dates
 * and a date range, setup, shift, service and doctor ids. It also holds how many next days to
 * cover.
 */
namespace VelraNo.Application.DTOs.Requests.CenterServiceReserveTime;

public class GetCenterServiceReserveTimeParams
{
    public int DepartmentId { get; set; }
    public int ServiceDetailId { get; set; }
    public DateTime InputDate { get; set; }
    public DateTime Date { get; set; }
    public int CenterServiceReserveSetupId { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public int CenterServiceShiftId { get; set; }
    public int CenterServiceId { get; set; }
    public int DoctorId { get; set; }
    public int NextDays { get; set; }
}
