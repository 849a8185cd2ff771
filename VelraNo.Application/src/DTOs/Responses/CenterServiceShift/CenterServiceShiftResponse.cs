/*
 * Shapes a service shift as a tree: the shift holds dated ranges, and each range holds its
 * services with an optional device. Both lists start empty through collection expressions.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Responses.CenterServiceShift;

/// <summary>
/// A service shift over StartDate..EndDate, split into dated ranges; each range lists its services.
/// </summary>
public class CenterServiceShiftResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int DepartmentId { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public List<CenterServiceShiftRangeResponse> Ranges { get; set; } = [];
}

/// <summary>
/// One time slot on Date, from StartTime to EndTime, with its ShiftType.
/// </summary>
public class CenterServiceShiftRangeResponse
{
    public int Id { get; set; }
    public DateTime Date { get; set; }
    public TimeSpan StartTime { get; set; }
    public TimeSpan EndTime { get; set; }
    public ShiftType ShiftType { get; set; }
    public List<CenterServiceShiftRangeServiceResponse> Services { get; set; } = [];
}

/// <summary>
/// One service in a range, named by the service detail's id and title.
/// </summary>
public class CenterServiceShiftRangeServiceResponse
{
    public int ServiceDetailId { get; set; }
    public string ServiceDetailTitle { get; set; }
    /// <summary>
    /// Nullable; a service may run without a device, and ServiceDeviceName then has nothing to
    /// name.
    /// </summary>
    public int? ServiceDeviceId { get; set; }
    public string ServiceDeviceName { get; set; }
}
