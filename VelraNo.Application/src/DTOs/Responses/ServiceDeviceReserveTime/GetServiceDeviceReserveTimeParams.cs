/*
 * Input for listing a service device's reserve times in a department from InputDate, which may be
 * null, across NextDays days, optionally within one shift range.
 */
namespace VelraNo.Application.DTOs.Responses.ServiceDeviceReserveTime;

public class GetServiceDeviceReserveTimeParams
{
    public int ServiceDeviceId { get; set; }
    public int DepartmentId { get; set; }
    public DateTime? InputDate { get; set; }
    public int NextDays { get; set; }
    public int? ServiceDeviceShiftRangeId { get; set; }
}
