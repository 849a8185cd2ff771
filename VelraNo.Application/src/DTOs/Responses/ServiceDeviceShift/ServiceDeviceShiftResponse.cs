/*
 * Describes a device shift as a tree: the shift holds dated ranges, and each range holds the
 * devices assigned to it.
 */
using VelraNo.Application.Extensions;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Responses.ServiceDeviceShift;

public class ServiceDeviceShiftResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int DepartmentId { get; set; }

    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    /// <summary>
    /// Starts empty, so ranges can be appended at once.
    /// </summary>
    public List<ServiceDeviceShiftRangeResponse> Ranges { get; set; } = new();
}

public class ServiceDeviceShiftRangeResponse
{
    public int Id { get; set; }
    public DateTime Date { get; set; }
    public TimeSpan StartTime { get; set; }
    public TimeSpan EndTime { get; set; }

    public ShiftType ShiftType { get; set; }
    /// <summary>
    /// Computed on each read from ShiftType, so it is never set directly and changes whenever
    /// ShiftType does.
    /// </summary>
    public string ShiftTypeName => ShiftType.GetDisplayName();
    public List<ServiceDeviceShiftRangeDeviceResponse> Devices { get; set; } = new();
}

public class ServiceDeviceShiftRangeDeviceResponse
{
    public int Id { get; set; }
    public int ServiceDeviceId { get; set; }
    public string ServiceDeviceName { get; set; }
}
