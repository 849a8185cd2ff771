using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Shared.AppEnums;


namespace VelraNo.Domain.Entities;

/// <summary>
/// Device schedule for one department over StartDate to EndDate, split into dated time ranges.
/// </summary>
public class ServiceDeviceShift : BaseEntity
{
    [MaxLength(200)]
    public string? Name { get; set; }
    public int DepartmentId { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public Department Department { get; set; }
    
    public List<ServiceDeviceShiftRange> Ranges { get; set; } = new();
    
}

public class ServiceDeviceShiftRange : BaseEntity
{
    /// <summary>
    /// Generated when the object is constructed, so each new range has a fresh Guid apart from its
    /// database key.
    /// </summary>
    public Guid UniqueId { get; set; } = Guid.NewGuid();
    public int ServiceDeviceShiftId { get; set; }
    public DateTime Date { get; set; }
    public TimeSpan StartTime { get; set; }
    public TimeSpan EndTime { get; set; }
    public ShiftType ShiftType { get; set; }

    public List<ServiceDeviceShiftRangeDevice> Devices { get; set; } = new();
    public List<DoctorReserveTime> DeviceReserveTimes { get; set; } = new();
    public ServiceDeviceShift ServiceDeviceShift { get; set; }

    /// <summary>
    /// Each loaded device of the range with its visit times on the range's day: one every
    /// DeliveryDurationInMinutes of the device from StartTime while the visit ends by EndTime, or
    /// the whole range as one visit when the device or its duration is not loaded.
    /// </summary>
    public List<(int Id, List<(DateTime StartDate, DateTime EndDate)> ShiftTimes)> GetDevices()
    {
        return Devices.Select(device =>
        {
            var step = device.ServiceDevice?.DeliveryDurationInMinutes > 0
                ? TimeSpan.FromMinutes(device.ServiceDevice.DeliveryDurationInMinutes)
                : EndTime - StartTime;
            var times = new List<(DateTime StartDate, DateTime EndDate)>();
            for (var start = StartTime; step > TimeSpan.Zero && start + step <= EndTime; start += step)
                times.Add((Date.Date + start, Date.Date + start + step));
            return (device.ServiceDeviceId, times);
        }).ToList();
    }
}

/// <summary>
/// Join row that assigns one device to one shift range.
/// </summary>
public class ServiceDeviceShiftRangeDevice : BaseEntity
{
    public ServiceDevice ServiceDevice { get; set; }
    public int ServiceDeviceId { get; set; }
    public ServiceDeviceShiftRange ServiceDeviceShiftRange { get; set; }
    public int ServiceDeviceShiftRangeId { get; set; }
}
